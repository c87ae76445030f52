using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Helper
{
  using Models;

  /// <summary>
  /// Chooses a voice clip id for a character and plays it.
  /// </summary>
  public static class VoiceHelper
  {
    /// <summary>
    /// Several names share a value: the _START aliases equal their base entry, and the three
    /// CONFIRM entries all use 32. Casting a number back to a name is therefore ambiguous. Each
    /// _START/_END pair bounds an inclusive range of variants.
    /// </summary>
    public enum VoiceIds
    {
      COMPANY_CALL = 3,
      TITLE_CALL = 2,
      TITLE_TAP = 1,
      ACCEPT_LOGIN_BONUS = 4,
      NOTIFY_PRESENT = 34,
      NOTIFY_MISSION = 35,
      NOTIFY_FULL_STAMINA = 36,
      // ---- HOME ----
      HOME_CHARA_DEFAULT = 5,
      _HOME_CHARA_DEFAULT_START = 5,
      _HOME_CHARA_DEFAULT_END = 9,
      HOME_CHARA_PLUS_1 = 10,
      _HOME_CHARA_PLUS_1_START = 10,
      _HOME_CHARA_PLUS_1_END = 14,
      HOME_CHARA_PLUS_2 = 15,
      _HOME_CHARA_PLUS_2_START = 15,
      _HOME_CHARA_PLUS_2_END = 19,
      HOME_CHARA_TIME_5_9 = 20,
      HOME_CHARA_TIME_9_12 = 21,
      HOME_CHARA_TIME_12_16 = 22,
      HOME_CHARA_TIME_16_19 = 23,
      HOME_CHARA_TIME_19_24 = 24,
      HOME_CHARA_TIME_0_5 = 25,
      HOME_CHARA_DATE_1_1_3 = 26,
      HOME_CHARA_DATE_2_14 = 27,
      HOME_CHARA_DATE_4_1 = 28,
      HOME_CHARA_DATE_10_31 = 29,
      HOME_CHARA_DATE_12_24_25 = 30,
      HOME_CHARA_DATE_12_31 = 31,
      HOME_IDLE = 41,
      // ---- HOME ----
      SELL_COMFIRM = 32,
      STRENGTH_COMFIRM = 32,
      STRENGTH_DONE = 38,
      EVOLUTION_COMFIRM = 32,
      EVOLUTION_DONE = 39,

      CHANGE_LEADER = 33,

      GACHA_GET = 37,
      LEVELUP = 40,

      // ---- BATTLE ----
      BATTLE_START = 63,
      BATTLE_ATTACK = 64,
      _BATTLE_ATTACK_START = 64,
      _BATTLE_ATTACK_END = 65,
      BATTLE_DAMAGE = 67,
      _BATTLE_DAMAGE_START = 67,
      _BATTLE_DAMAGE_END = 68,
      BATTLE_DESTROY = 66,
      BATTLE_USE_SKILL = 70,
      BATTLE_CHANGE_FORMATION = 71,
      BATTLE_WAVE_CLEAR = 72,
      BATTLE_WIN = 73,
      BATTLE_LOSE = 74,
      BATTLE_RESULT = 75,
      // ---- BATTLE ----

      ADV = 42,
      ADV_START = 42,
      ADV_END = 62
    };

    public static void PlayVoice(VoiceIds targetId, PlayerCharacterModel characterData)
    {
      // Null characters and characters without has_voice play nothing.
      if (characterData == null || !characterData.has_voice)
      { return; }

      var _voiceId = (int)targetId;
      // Ids not listed here are played exactly as given. Passing a _START alias also lands in the
      // randomised case, because the values match. The ADV range is not randomised here.
      switch (targetId)
      {
        default: break;
        case VoiceIds.HOME_CHARA_DEFAULT:
          _voiceId = generateCharacterVoice(VoiceIds.HOME_CHARA_DEFAULT, VoiceIds._HOME_CHARA_DEFAULT_END);
          break;
        case VoiceIds.HOME_CHARA_PLUS_1:
          _voiceId = generateCharacterVoice(VoiceIds.HOME_CHARA_PLUS_1, VoiceIds._HOME_CHARA_PLUS_1_END);
          break;
        case VoiceIds.HOME_CHARA_PLUS_2:
          _voiceId = generateCharacterVoice(VoiceIds.HOME_CHARA_PLUS_2, VoiceIds._HOME_CHARA_PLUS_2_END);
          break;
        case VoiceIds.BATTLE_ATTACK:
          // Random.Range with ints excludes the max, hence the +1: this picks 64 or 65.
          _voiceId = UnityEngine.Random.Range((int)VoiceIds._BATTLE_ATTACK_START, (int)VoiceIds._BATTLE_ATTACK_END + 1);
          break;
        case VoiceIds.BATTLE_DAMAGE:
          _voiceId = UnityEngine.Random.Range((int)VoiceIds._BATTLE_DAMAGE_START, (int)VoiceIds._BATTLE_DAMAGE_END + 1);
          break;
      }
      PlayVoice(_voiceId, characterData.group_id);
    }

    public static void PlayVoice(int voiceId, int characterGroupId)
    {
      var _path = Constants.GetCharacterVoice_Path(characterGroupId, voiceId);
      SoundManager.PlayVoice(_path);
    }

    /// <summary>
    /// Builds a pool from the base variants, one time-of-day voice and at most one date voice, then
    /// picks from it evenly. For example, HOME_CHARA_DEFAULT gives 5 to 9, which is five ids.
    /// Adding the time slot makes six, and on 14 February the date voice makes seven, each with a 1
    /// in 7 chance.
    /// </summary>
    private static int generateCharacterVoice(VoiceIds baseVoiceSt, VoiceIds baseVoiceEd)
    {
      var _list = new List<int> ();
      for (int i = (int)baseVoiceSt; i <= (int)baseVoiceEd; ++i)
      { _list.Add(i); }

      // Uses device local time. Hour is 0 to 23, so exactly one time branch adds an id.
      var _now = DateTime.Now;
      if (5 <= _now.Hour && _now.Hour < 9) { _list.Add((int)VoiceIds.HOME_CHARA_TIME_5_9); }
      else if (9 <= _now.Hour && _now.Hour < 12) { _list.Add((int)VoiceIds.HOME_CHARA_TIME_9_12); }
      else if (12 <= _now.Hour && _now.Hour < 16) { _list.Add((int)VoiceIds.HOME_CHARA_TIME_12_16); }
      else if (16 <= _now.Hour && _now.Hour < 19) { _list.Add((int)VoiceIds.HOME_CHARA_TIME_16_19); }
      else if (19 <= _now.Hour && _now.Hour < 24) { _list.Add((int)VoiceIds.HOME_CHARA_TIME_19_24); }
      else if (0 <= _now.Hour && _now.Hour < 5) { _list.Add((int)VoiceIds.HOME_CHARA_TIME_0_5); }

      var _currentDate = DateTime.Now;
      // 1 to 3 January and 24 to 25 December are inclusive ranges. 31 December is its own case.
      if (_currentDate.Month == 1 && (1 <= _currentDate.Day && _currentDate.Day <=3)) { _list.Add((int)VoiceIds.HOME_CHARA_DATE_1_1_3); }
      else if (_currentDate.Month == 2 && _currentDate.Day == 14) { _list.Add((int)VoiceIds.HOME_CHARA_DATE_2_14); }
      else if (_currentDate.Month == 4 && _currentDate.Day == 1) { _list.Add((int)VoiceIds.HOME_CHARA_DATE_4_1); }
      else if (_currentDate.Month == 10 && _currentDate.Day == 31) { _list.Add((int)VoiceIds.HOME_CHARA_DATE_10_31); }
      else if (_currentDate.Month == 12 && 24 <= _currentDate.Day && _currentDate.Day <= 25) { _list.Add((int)VoiceIds.HOME_CHARA_DATE_12_24_25); }
      else if (_currentDate.Month == 12 && _currentDate.Day == 31) { _list.Add((int)VoiceIds.HOME_CHARA_DATE_12_31); }

      // The pool holds at least the start id whenever end is not below start, so the index range
      // is never empty.
      return _list[UnityEngine.Random.Range(0, _list.Count)];
    }

    public static PlayerCharacterModel FindFavoriteCharacter()
    {
      if (null == UserDataModel.GetInstance) { return null; }

      // Returns a random favourite, so repeated calls can differ.
      var _currentFavList = UserDataModel.GetInstance.userCharacters.Characters.Where(
        (_x) => { return _x.IsFavorite; }).ToList<PlayerCharacterModel>();

      if (_currentFavList != null && 0 < _currentFavList.Count)
      { return _currentFavList[UnityEngine.Random.Range(0, _currentFavList.Count)]; }

      return null;
    }

    /// <summary>
    /// Picks at random among the characters in slot 0 of each deck. Decks with an empty first slot
    /// are skipped.
    /// </summary>
    public static PlayerCharacterModel FindLeaderCharacter()
    {
      if (null == UserDataModel.GetInstance) { return null; }

      var _leaderList = new List<PlayerCharacterModel> ();

      for (int i = 0; i < UserDataModel.GetInstance.userDecks.Decks.Count; ++i)
      {
        // This check does not depend on the deck. With no owned characters at all, no leader is
        // returned.
        if (UserDataModel.GetInstance.userCharacters.Characters != null &&
          0 < UserDataModel.GetInstance.userCharacters.Characters.Count)
        {
          var _charaData = UserDataModel.GetInstance.userDecks.Decks[i].GetCharacterAtIndex(0);

          if (_charaData == null) { continue; }
          _leaderList.Add(_charaData);
        }
      }

      if (_leaderList != null && 0 < _leaderList.Count)
      { return _leaderList[UnityEngine.Random.Range(0, _leaderList.Count)]; }

      return null;
    }

  } // end class
} // end namespace Helper
