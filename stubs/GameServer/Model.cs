// Stand-in for the game's server: the player's state rules (characters, items, levels, stamina, grants) shared by the APIs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class GameServer
    {
        public const string PaidGem = "I9000001", FreeGem = "I9000002", Coin = "I9000003", GachaPoint = "I9000004", BoxSize = "I9000005";
        private static readonly string[] ElementNames = { "", "Fire", "Water", "Wind", "Light", "Dark" };
        private static readonly string[] TypeNames = { "", "Attacker", "Defender", "Healer", "Jammer", "Special", "StrengthMaterial", "EvolutionMaterial" };
        private static readonly string[] RarityNames = { "", "Normal", "Normal+", "Rare", "Rare+", "Super Rare", "Super Rare+", "Ultra Rare", "Ultra Rare+", "Legendary" };
        private static readonly string[] RarityAbbr = { "", "N", "N+", "R", "R+", "SR", "SR+", "UR", "UR+", "L" };

        /// <summary>Entries the game logged through log/error ({tag, info, date}).</summary>
        public JsonArray ErrorLogs { get { lock (SyncRoot) return Arr(State, "error_logs"); } }

        /// <summary>The player's count of an item (0 if none).</summary>
        public long ItemCount(string itemId) { lock (SyncRoot) { var it = FindItem(itemId); return it == null ? 0 : I(it, "num"); } }

        private void InitState()
        {
            var user = Obj(State, "user");
            if (I(user, "last_recover_date") == 0) user["last_recover_date"] = NowUnix;
            Arr(State, "error_logs");
            Arr(State, "purchases");
            var ids = Obj(State, "next_ids");
            if (ids["character"] == null) ids["character"] = Arr(State, "characters").Select(c => I(c, "id")).DefaultIfEmpty(0).Max() + 1;
            if (ids["present"] == null) ids["present"] = Arr(State, "presents").Select(c => I(c, "id")).DefaultIfEmpty(0).Max() + 1;
            if (ids["battle"] == null) ids["battle"] = 1;
            if (ids["user"] == null) ids["user"] = Arr(State, "users").Select(c => I(c, "user_id")).DefaultIfEmpty(0).Max() + 1;
            if (State["history"] == null)
            {
                var h = new JsonArray();
                foreach (var c in Arr(State, "characters").Select(c => S(c, "character_id")).Distinct()) h.Add(c);
                State["history"] = h;
            }
        }

        private long NextId(string kind)
        {
            var ids = Obj(State, "next_ids");
            long id = I(ids, kind, 1);
            ids[kind] = id + 1;
            return id;
        }

        private JsonObject Config { get { return Obj(State, "config"); } }
        private long ConfigInt(string key, long def) { return I(Config, key, def); }

        // ---- items ----

        private JsonObject FindItem(string itemId)
        {
            return Arr(State, "items").OfType<JsonObject>().FirstOrDefault(x => S(x, "item_id") == itemId);
        }

        private JsonObject ItemDef(string itemId)
        {
            var defs = Obj(State, "item_defs");
            return defs[itemId] as JsonObject;
        }

        /// <summary>Adds num (may be negative) to an item, creating it from item_defs when missing. Returns the item.</summary>
        private JsonObject AddItem(string itemId, long num)
        {
            var it = FindItem(itemId);
            if (it == null)
            {
                var def = ItemDef(itemId);
                it = new JsonObject
                {
                    ["item_id"] = itemId,
                    ["item_type"] = I(def, "item_type", 0),
                    ["name"] = S(def, "name", itemId),
                    ["description"] = S(def, "description", ""),
                    ["num"] = 0,
                };
                Arr(State, "items").Add(it);
            }
            it["num"] = Math.Max(0, I(it, "num") + num);
            return it;
        }

        /// <summary>An item entry as PlayerItemModel with the given num (for answers the game merges).</summary>
        private JsonObject ItemJson(string itemId, long num)
        {
            var it = FindItem(itemId);
            var def = it ?? ItemDef(itemId);
            return new JsonObject
            {
                ["item_id"] = itemId,
                ["item_type"] = I(def, "item_type", 0),
                ["name"] = S(def, "name", itemId),
                ["description"] = S(def, "description", ""),
                ["num"] = num,
            };
        }

        private JsonArray ItemsNow(params string[] ids)
        {
            var a = new JsonArray();
            foreach (var id in ids) a.Add(ItemJson(id, ItemCount(id)));
            return a;
        }

        private long Gems { get { return ItemCount(PaidGem) + ItemCount(FreeGem); } }

        /// <summary>Charges a price in the given item; gems (I9000001/I9000002) are taken paid first, then free. 104001 when short.</summary>
        private void Charge(string itemId, long price)
        {
            if (price <= 0) return;
            if (itemId == PaidGem || itemId == FreeGem || string.IsNullOrEmpty(itemId))
            {
                if (Gems < price) throw new ApiError(104001);
                long paid = Math.Min(price, ItemCount(PaidGem));
                AddItem(PaidGem, -paid);
                AddItem(FreeGem, -(price - paid));
            }
            else
            {
                if (ItemCount(itemId) < price) throw new ApiError(itemId == Coin ? 104002 : 104001);
                AddItem(itemId, -price);
            }
        }

        // ---- characters ----

        private JsonObject CharDef(string characterId)
        {
            return Obj(State, "character_defs")[characterId] as JsonObject ?? new JsonObject { ["name"] = characterId };
        }

        private JsonArray Characters { get { return Arr(State, "characters"); } }

        private JsonObject FindChar(long id)
        {
            return Characters.OfType<JsonObject>().FirstOrDefault(c => I(c, "id") == id);
        }

        private static long CharMinExp(long level) { return 10 * (level - 1) * level; }
        private static long UserMinExp(long level) { return 50 * (level - 1) * level; }

        private long BoxCapacity { get { return ItemCount(BoxSize); } }

        /// <summary>Creates an owned character (level 1) and returns its stored record.</summary>
        private JsonObject NewChar(string characterId, long level = 1)
        {
            var c = new JsonObject
            {
                ["id"] = NextId("character"),
                ["character_id"] = characterId,
                ["level"] = level,
                ["exp"] = CharMinExp(level),
                ["luck"] = 1,
                ["skill_level"] = 1,
                ["created_at"] = NowString,
            };
            Characters.Add(c);
            var h = Arr(State, "history");
            if (!h.Any(x => x != null && x.GetValue<string>() == characterId)) h.Add(characterId);
            return c;
        }

        /// <summary>A character as the game's PlayerCharacterModel reads it, computed from its record and its definition.</summary>
        private JsonObject CharJson(JsonObject c)
        {
            string cid = S(c, "character_id");
            var d = CharDef(cid);
            long level = Math.Max(1, I(c, "level", 1));
            long maxLevel = I(d, "max_level", 20);
            double f = 1 + (level - 1) * 0.05;
            var skill = Obj(State, "skills")[I(d, "skill_id", 0).ToString()] as JsonObject;
            long type = I(d, "type", 1), element = I(d, "element", 1), rarity = I(d, "rarity", 1);
            var effects = new JsonArray();
            if (skill != null && skill["effects"] is JsonArray effs)
            {
                foreach (var e in effs)
                {
                    var v = Longs(e);
                    while (v.Count < 6) v.Add(0);
                    effects.Add(new JsonObject { ["effect_id"] = v[0], ["value"] = v[1], ["target_id"] = v[2], ["passive_flag"] = v[3], ["passive_time"] = v[4] * 1000, ["passive_tick"] = v[5] * 1000 });
                }
            }
            return new JsonObject
            {
                ["id"] = I(c, "id"),
                ["character_id"] = cid,
                ["exp"] = I(c, "exp", CharMinExp(level)),
                ["min_exp"] = CharMinExp(level),
                ["next_exp"] = CharMinExp(Math.Min(level + 1, maxLevel)),
                ["level"] = level,
                ["max_level"] = maxLevel,
                ["hp"] = (long)Math.Round(I(d, "hp", 500) * f),
                ["attack"] = (long)Math.Round(I(d, "attack", 100) * f),
                ["defense"] = (long)Math.Round(I(d, "defense", 50) * f),
                ["speed"] = I(d, "speed", 100),
                ["luck"] = I(c, "luck", 1),
                ["max_luck"] = I(d, "max_luck", 5),
                ["cost"] = I(d, "cost", 3),
                ["price"] = I(d, "price", 100) + 10 * (level - 1),
                ["material_exp"] = I(d, "material_exp", 50),
                ["ai"] = I(d, "ai", 1),
                ["element_id"] = element,
                ["element_name"] = ElementNames[Math.Clamp((int)element, 0, 5)],
                ["attack_size"] = I(d, "attack_size", type == 2 ? 3 : type == 3 ? 1 : 2),
                ["attack_num"] = I(d, "attack_num", 1),
                ["formation_id"] = I(d, "formation_id", 1),
                ["formation_data"] = I(d, "formation_data", 1379),
                ["formation_condition"] = I(d, "formation_condition", 1),
                ["formation_hp"] = I(d, "formation_hp", 100),
                ["formation_attack"] = I(d, "formation_attack", 110),
                ["formation_speed"] = I(d, "formation_speed", 100),
                ["formation_damage"] = I(d, "formation_damage", 100),
                ["formation_ai_flg"] = I(d, "formation_ai_flg", 0),
                ["formation_icon_id"] = I(d, "formation_icon_id", element),
                ["type_id"] = type,
                ["type_name"] = TypeNames[Math.Clamp((int)type, 0, 7)],
                ["skill_id"] = I(d, "skill_id", 0),
                ["skill_level"] = I(c, "skill_level", 1),
                ["skill_max_level"] = I(skill, "max", 1),
                ["skill_cool_down_time"] = I(skill, "cd", 20) * 1000, // the seed in seconds, the game reads milliseconds
                ["skill_atk_num"] = I(skill, "atk", 1),
                ["skill_effect"] = effects,
                ["rarity_id"] = rarity,
                ["rarity_name"] = RarityNames[Math.Clamp((int)rarity, 0, 9)],
                ["rarity_abbr"] = RarityAbbr[Math.Clamp((int)rarity, 0, 9)],
                ["can_evol"] = d["evol"] != null,
                ["created_at"] = S(c, "created_at", NowString),
                ["boss_flg"] = I(c, "boss_flg", 0),
                ["drop_item"] = new JsonArray(),
            };
        }

        private JsonObject CharJsonById(long id)
        {
            var c = FindChar(id);
            return c == null ? null : CharJson(c);
        }

        /// <summary>A not-owned character (friend's helper, enemy, template) from {character_id, level, luck, skill_level}.</summary>
        private JsonObject TemplateJson(JsonNode t, long id = 0)
        {
            var c = new JsonObject
            {
                ["id"] = I(t, "id", id),
                ["character_id"] = S(t, "character_id"),
                ["level"] = I(t, "level", 1),
                ["luck"] = I(t, "luck", 1),
                ["skill_level"] = I(t, "skill_level", 1),
                ["created_at"] = S(t, "created_at", "2020-01-01 00:00:00"),
                ["boss_flg"] = I(t, "boss_flg", 0),
            };
            return CharJson(c);
        }

        private bool InAnyDeck(long id)
        {
            return Arr(State, "decks").Any(d => Longs(d["character"]).Contains(id));
        }

        private void RemoveChars(IEnumerable<long> ids)
        {
            var set = new HashSet<long>(ids);
            var chars = Characters;
            for (int i = chars.Count - 1; i >= 0; i--)
                if (set.Contains(I(chars[i], "id"))) chars.RemoveAt(i);
        }

        // ---- user ----

        private JsonObject User { get { return Obj(State, "user"); } }

        /// <summary>Stamina recovers ap_recover_point every ap_rcover_second since last_recover_date (up to max).</summary>
        private void RecoverStamina()
        {
            var u = User;
            long sec = Math.Max(1, ConfigInt("ap_rcover_second", 180));
            long pt = Math.Max(1, ConfigInt("ap_recover_point", 1));
            long now = NowUnix;
            long ap = I(u, "action_point"), max = I(u, "max_action_point", 20), last = I(u, "last_recover_date", now);
            if (ap >= max) { u["last_recover_date"] = now; return; }
            long n = (now - last) / sec;
            if (n <= 0) return;
            ap = Math.Min(max, ap + n * pt);
            u["action_point"] = ap;
            u["last_recover_date"] = ap >= max ? now : last + n * sec;
        }

        private JsonObject UserJson()
        {
            RecoverStamina();
            var u = User;
            long level = I(u, "level", 1);
            return new JsonObject
            {
                ["user_id"] = I(u, "user_id"),
                ["nickname"] = S(u, "nickname", ""),
                ["avatar_id"] = S(u, "avatar_id", "0"),
                ["level"] = level,
                ["exp"] = I(u, "exp"),
                ["min_exp"] = UserMinExp(level),
                ["max_exp"] = UserMinExp(level + 1),
                ["action_point"] = I(u, "action_point"),
                ["max_action_point"] = I(u, "max_action_point", 20),
                ["last_recover_date"] = I(u, "last_recover_date"),
                ["max_friend_count"] = I(u, "max_friend_count", 20),
                ["max_deck_cost"] = I(u, "max_deck_cost", 30),
                ["tutorial"] = I(u, "tutorial"),
                ["helper"] = I(u, "helper"),
            };
        }

        /// <summary>Adds player exp; each level up raises max stamina by 1 and refills it.</summary>
        private void AddUserExp(long exp)
        {
            var u = User;
            long total = I(u, "exp") + exp, level = I(u, "level", 1);
            u["exp"] = total;
            while (total >= UserMinExp(level + 1))
            {
                level++;
                u["max_action_point"] = I(u, "max_action_point", 20) + 1;
                u["action_point"] = Math.Max(I(u, "action_point"), I(u, "max_action_point"));
                u["last_recover_date"] = NowUnix;
            }
            u["level"] = level;
        }

        private void SetUserLevel(long level)
        {
            var u = User;
            long old = I(u, "level", 1);
            level = Math.Max(1, level);
            u["max_action_point"] = Math.Max(1, I(u, "max_action_point", 20) + (level - old));
            u["level"] = level;
            u["exp"] = UserMinExp(level);
            u["action_point"] = I(u, "max_action_point");
            u["last_recover_date"] = NowUnix;
        }

        // ---- grants ----

        /// <summary>Grants {object_id, num} rewards: items credited, characters created (up to the box).</summary>
        private JsonObject Grant(JsonNode rewards, JsonObject into = null, bool checkBox = false)
        {
            into = into ?? new JsonObject { ["item"] = new JsonArray(), ["character"] = new JsonArray() };
            var items = (JsonArray)into["item"];
            var chars = (JsonArray)into["character"];
            if (rewards is JsonArray a)
            {
                foreach (var r in a) GrantOne(S(r, "object_id"), I(r, "num", 1), items, chars, checkBox);
            }
            else if (rewards is JsonObject o)
            {
                foreach (var key in new[] { "item", "character" })
                    if (o[key] is JsonArray list)
                        foreach (var r in list) GrantOne(S(r, "object_id") ?? S(r, "item_id") ?? S(r, "character_id"), I(r, "num", 1), items, chars, checkBox);
            }
            return into;
        }

        private bool GrantOne(string objectId, long num, JsonArray items, JsonArray chars, bool checkBox)
        {
            if (string.IsNullOrEmpty(objectId) || num <= 0) return true;
            if (objectId.StartsWith("C"))
            {
                if (checkBox && Characters.Count + num > BoxCapacity) return false;
                for (long i = 0; i < num; i++) chars.Add(CharJson(NewChar(objectId)));
                return true;
            }
            AddItem(objectId, num);
            var existing = items.OfType<JsonObject>().FirstOrDefault(x => S(x, "item_id") == objectId);
            if (existing != null) existing["num"] = I(existing, "num") + num;
            else items.Add(ItemJson(objectId, num));
            return true;
        }

        /// <summary>Rewards as the game's MissionRewardModel reads them: item/character [{object_id, num, detail}].</summary>
        private JsonObject RewardPreview(JsonNode rewards)
        {
            var items = new JsonArray();
            var chars = new JsonArray();
            if (rewards is JsonArray a)
            {
                foreach (var r in a)
                {
                    string id = S(r, "object_id");
                    long num = I(r, "num", 1);
                    if (id == null) continue;
                    if (id.StartsWith("C")) chars.Add(new JsonObject { ["object_id"] = id, ["num"] = num, ["detail"] = TemplateJson(new JsonObject { ["character_id"] = id }) });
                    else items.Add(new JsonObject { ["object_id"] = id, ["num"] = num, ["detail"] = ItemJson(id, num) });
                }
            }
            return new JsonObject { ["item"] = items, ["character"] = chars };
        }

        // ---- master data ----

        private JsonArray MasterCharacters()
        {
            var list = new JsonArray();
            foreach (var kv in Obj(State, "character_defs"))
            {
                var d = kv.Value;
                var skill = Obj(State, "skills")[I(d, "skill_id", 0).ToString()];
                list.Add(new JsonObject
                {
                    ["character_id"] = kv.Key,
                    ["group_id"] = I(d, "group_id", long.Parse(kv.Key.Substring(1)) / 10),
                    ["name"] = S(d, "name", kv.Key),
                    ["name_tex_id"] = S(d, "name_tex_id", kv.Key),
                    ["ruby"] = S(d, "ruby", ""),
                    ["alias"] = S(d, "alias", ""),
                    ["description"] = S(d, "description", ""),
                    ["formation_name"] = S(d, "formation_name", "Formation"),
                    ["formation_description"] = S(d, "formation_description", ""),
                    ["skill_name"] = S(skill, "name", ""),
                    ["skill_desc"] = S(skill, "desc", ""),
                    ["has_voice"] = I(d, "has_voice", 0),
                    ["voice_actor"] = S(d, "voice_actor", ""),
                    ["startup_effect_id"] = S(d, "startup_effect_id", ""),
                    ["startup_effect_se"] = S(d, "startup_effect_se", ""),
                    ["active_effect_id"] = S(d, "active_effect_id", ""),
                    ["active_effect_se"] = S(d, "active_effect_se", ""),
                });
            }
            return list;
        }

        private JsonArray MasterSkills()
        {
            var list = new JsonArray();
            foreach (var kv in Obj(State, "skills"))
                for (long lv = 1; lv <= I(kv.Value, "max", 1); lv++)
                    list.Add(new JsonObject { ["skill_id"] = long.Parse(kv.Key), ["level"] = lv, ["description"] = S(kv.Value, "desc", "") + " (Lv" + lv + ")" });
            return list;
        }

        private JsonArray MasterMissions()
        {
            return ToArray(Arr(State, "missions").Select(m => (JsonNode)new JsonObject { ["id"] = I(m, "id"), ["name"] = S(m, "name", ""), ["description"] = S(m, "description", "") }));
        }

        /// <summary>Each gacha's rates by rarity (percent), computed from its pool's weights.</summary>
        private JsonArray MasterGachaRates()
        {
            var list = new JsonArray();
            foreach (var g in Arr(State, "gachas"))
            {
                var pool = (g["pool"] as JsonArray) ?? new JsonArray();
                long total = pool.Sum(p => I(p, "weight", 1));
                var rates = new JsonArray();
                foreach (var grp in pool.GroupBy(p => I(CharDef(S(p, "character_id")), "rarity", 1)).OrderBy(x => x.Key))
                    rates.Add(new JsonObject { ["rarity_id"] = grp.Key, ["rate"] = total == 0 ? 0 : (long)Math.Round(100.0 * grp.Sum(p => I(p, "weight", 1)) / total) });
                list.Add(new JsonObject { ["gacha_id"] = I(g, "gacha_id"), ["rates"] = rates });
            }
            return list;
        }
    }
}
