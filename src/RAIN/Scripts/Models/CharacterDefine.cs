namespace Models
{
    /// <summary>
    /// Definitions shared by the character screens
    /// </summary>
    public static class CharacterDefine
    {
        /// <summary>
        /// Rarity grades, as bounds of PlayerCharacterModel.Rarities :
        /// up to RARE a character comes in a normal capsule, up to LEGEND in a rare one, above in a legendary one.
        /// </summary>
        public static class CharacterRarity
        {
            public const PlayerCharacterModel.Rarities RARE = PlayerCharacterModel.Rarities.RarePlus;
            public const PlayerCharacterModel.Rarities LEGEND = PlayerCharacterModel.Rarities.UltraRarePlus;
        }
    }
}
