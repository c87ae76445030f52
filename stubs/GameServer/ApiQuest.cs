// Stand-in for the game's server: quest APIs (areas and stages, battles from waves, rewards, colosseum, story scenes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class GameServer
    {
        private static readonly string[] Difficulties = { "normal", "hard", "expert" };

        /// <summary>A stage of the seed with where it sits.</summary>
        private class StageRef
        {
            public JsonObject Stage, Area;
            public int Index, Difficulty; // Difficulty 1 normal, 2 hard, 3 expert
            public bool Normal;           // in the normal quest (stage_type 1) or a custom area (2)
        }

        private void RegisterQuestApis()
        {
            apis["quest/get"] = r => QuestGet();
            apis["quest/helper"] = r => ToArray(Arr(State, "users").Where(u => I(u, "status") == 1).Concat(Arr(State, "users").Where(u => I(u, "status") == 0)).Take(10).Select(u => (JsonNode)FriendJson(u)));
            apis["quest/start"] = QuestStart;
            apis["quest/pvp_info"] = PvpInfo;
            apis["quest/unfinished_check"] = r =>
            {
                var b = State["active_battle"] as JsonObject;
                return new JsonObject { ["stage_id"] = I(b, "stage_id"), ["area_id"] = I(b, "area_id"), ["stage_type"] = I(b, "stage_type") };
            };
            apis["quest/start_adv"] = r =>
            {
                long id = I(r, "adv_id");
                var adv = Obj(State, "advs")[id.ToString()] as JsonObject;
                if (adv == null) throw new ApiError(999);
                return new JsonObject { ["id"] = id, ["cmd"] = adv["cmd"]?.DeepClone() ?? new JsonArray(), ["text"] = adv["text"]?.DeepClone() ?? new JsonArray() };
            };
            apis["quest/end_adv"] = r =>
            {
                long id = I(r, "id");
                foreach (var area in AllAreas().Select(a => a.Item1))
                    foreach (var adv in Arr(area, "adv").OfType<JsonObject>().Where(a => I(a, "id") == id))
                        adv["already_read"] = true;
                ProgressMissions(3, id);
                return new JsonObject { ["id"] = id, ["result"] = I(r, "result", 1) };
            };
            apis["quest/end"] = QuestEnd;
            apis["deck/set"] = DeckSet;
        }

        /// <summary>The deck takes the characters given (0 an empty slot) and is answered; an unknown deck, a character the player doesn't own, one twice or more than character_count_in_deck is refused.</summary>
        private JsonNode DeckSet(JsonObject r)
        {
            var deck = Arr(State, "decks").OfType<JsonObject>().FirstOrDefault(d => I(d, "id") == I(r, "id"));
            var ids = Longs(r["character"]);
            var members = ids.Where(id => id != 0).ToList();
            if (deck == null || ids.Count > ConfigInt("character_count_in_deck", 4) || members.Any(id => FindChar(id) == null) || members.Distinct().Count() != members.Count) throw new ApiError(999);
            deck["character"] = ToArray(ids.Select(id => (JsonNode)id));
            return deck.DeepClone();
        }

        private JsonObject NormalQuest { get { return Obj(Obj(State, "quest"), "normal"); } }

        private IEnumerable<Tuple<JsonObject, bool>> AllAreas()
        {
            foreach (var a in Arr(NormalQuest, "area").OfType<JsonObject>()) yield return Tuple.Create(a, true);
            foreach (var a in Arr(Obj(State, "quest"), "custom").OfType<JsonObject>()) yield return Tuple.Create(a, false);
        }

        private IEnumerable<StageRef> AllStages()
        {
            foreach (var t in AllAreas())
            {
                var stages = Arr(t.Item1, "stage");
                for (int i = 0; i < stages.Count; i++)
                    for (int d = 0; d < 3; d++)
                        if (stages[i]?[Difficulties[d]] is JsonObject s)
                            yield return new StageRef { Stage = s, Area = t.Item1, Index = i, Difficulty = d + 1, Normal = t.Item2 };
            }
        }

        private StageRef FindStage(long id) { return AllStages().FirstOrDefault(s => I(s.Stage, "id") == id); }

        private JsonObject BattleDef(JsonObject stage)
        {
            return Obj(State, "battles")[S(stage, "battle", "")] as JsonObject ?? new JsonObject();
        }

        private JsonObject StageJson(StageRef s, int sort)
        {
            var b = BattleDef(s.Stage);
            var o = new JsonObject
            {
                ["id"] = I(s.Stage, "id"),
                ["name"] = S(s.Stage, "name", ""),
                ["sort"] = sort,
                ["action_cost"] = I(s.Stage, "action_cost", 5),
                ["state"] = I(s.Stage, "state", 1),
                ["week_day"] = I(s.Stage, "week_day"),
                ["clear_cnt"] = I(s.Stage, "clear_cnt"),
                ["wave_cnt"] = Arr(b, "wave").Count,
                ["type"] = s.Difficulty,
                ["set_cnt"] = Arr(b, "set").Count,
                ["ex_cnt"] = Arr(b, "set").Count(x => B(x, "ex_set")),
            };
            var campaign = s.Stage["campaign"] ?? s.Area["campaign"];
            if (campaign != null) o["campaign"] = campaign.DeepClone();
            return o;
        }

        private JsonObject AreaJson(JsonObject area, bool normal, int sort)
        {
            var stages = new JsonArray();
            var list = Arr(area, "stage");
            for (int i = 0; i < list.Count; i++)
            {
                var cont = new JsonObject();
                for (int d = 0; d < 3; d++)
                    if (list[i]?[Difficulties[d]] is JsonObject s)
                        cont[Difficulties[d]] = StageJson(new StageRef { Stage = s, Area = area, Index = i, Difficulty = d + 1, Normal = normal }, i + 1);
                stages.Add(new JsonObject { ["stage"] = cont, ["sort"] = i + 1 });
            }
            var o = new JsonObject
            {
                ["id"] = I(area, "id"),
                ["name"] = S(area, "name", ""),
                ["place"] = S(area, "place", ""),
                ["bg_id"] = S(area, "bg_id", ""),
                ["sort"] = I(area, "sort", sort),
                ["state"] = I(area, "state", 1),
                ["type"] = I(area, "type", normal ? 1 : 2),
                ["pvp"] = B(area, "pvp"),
                ["banner_id"] = I(area, "banner_id"),
                ["stage"] = stages,
                ["adv"] = Arr(area, "adv").DeepClone(),
            };
            if (area["campaign"] != null) o["campaign"] = area["campaign"].DeepClone();
            return o;
        }

        /// <summary>The normal quest (an item with "area") first, then each custom area.</summary>
        private JsonArray QuestGet()
        {
            var list = new JsonArray();
            var n = NormalQuest;
            var areas = Arr(n, "area");
            list.Add(new JsonObject
            {
                ["area"] = ToArray(areas.Select((a, i) => (JsonNode)AreaJson((JsonObject)a, true, i + 1))),
                ["last_area"] = I(n, "last_area"),
                ["last_stage"] = I(n, "last_stage"),
                ["banner_id"] = I(n, "banner_id"),
            });
            int k = 0;
            foreach (var a in Arr(Obj(State, "quest"), "custom").OfType<JsonObject>()) list.Add(AreaJson(a, false, ++k));
            return list;
        }

        private JsonObject HelperUser(long userId)
        {
            if (userId <= 0) return null;
            var u = Arr(State, "users").OfType<JsonObject>().FirstOrDefault(x => I(x, "user_id") == userId);
            if (u == null) throw new ApiError(999);
            return u;
        }

        private static JsonObject DropJson(JsonNode d, long rarity)
        {
            return new JsonObject { ["object_id"] = S(d, "object_id"), ["num"] = I(d, "num", 1), ["effect"] = new JsonArray(), ["rarity_id"] = I(d, "rarity_id", rarity) };
        }

        /// <summary>Starts a battle on an open stage: charges its stamina (campaign 1 scales it until its end_at), 105001 when short; the battle comes from the stage's sets and waves, drops rolled now.</summary>
        private JsonNode QuestStart(JsonObject r)
        {
            var s = FindStage(I(r, "stage_id"));
            if (s == null || I(s.Stage, "state", 1) != 1 || I(s.Area, "state", 1) != 1) throw new ApiError(999);
            long deckId = I(r, "deck_id");
            var deck = Arr(State, "decks").FirstOrDefault(d => I(d, "id") == deckId);
            if (deck == null) throw new ApiError(999);
            var helper = HelperUser(I(r, "helper"));
            long cost = I(s.Stage, "action_cost", 5);
            var campaign = s.Stage["campaign"] ?? s.Area["campaign"];
            if (campaign != null && I(campaign, "conf_type") == 1 && DateTime.Parse(S(campaign, "end_at", "2000-01-01")) > Now) cost = (long)Math.Round(cost * I(campaign, "value", 100) / 100.0 + 0.0001, MidpointRounding.AwayFromZero);
            RecoverStamina();
            if (I(User, "action_point") < cost) throw new ApiError(105001);
            bool wasFull = I(User, "action_point") >= I(User, "max_action_point", 20);
            User["action_point"] = I(User, "action_point") - cost;
            if (wasFull) User["last_recover_date"] = NowUnix;

            var b = BattleDef(s.Stage);
            var drops = new JsonArray();
            var waves = new JsonArray();
            long enemyId = 900000;
            foreach (var w in Arr(b, "wave"))
            {
                var enemies = new JsonArray();
                foreach (var e in (w["enemy"] as JsonArray) ?? new JsonArray())
                {
                    var ej = TemplateJson(e, ++enemyId);
                    ej["boss_flg"] = I(e, "boss_flg");
                    ej["reward"] = I(e, "reward");
                    var ed = new JsonArray();
                    foreach (var d in (e["drop"] as JsonArray) ?? new JsonArray())
                    {
                        if (Rng.Next(100) >= I(d, "rate", 100)) continue;
                        var dj = DropJson(d, S(d, "object_id", "").StartsWith("C") ? I(CharDef(S(d, "object_id")), "rarity", 1) : 1);
                        ed.Add(dj);
                        drops.Add(dj.DeepClone());
                    }
                    ej["drop_item"] = ed;
                    enemies.Add(ej);
                }
                var wd = ToArray(((w["drop"] as JsonArray) ?? new JsonArray()).Select(d => (JsonNode)DropJson(d, 1)));
                foreach (var d in wd) drops.Add(d.DeepClone());
                waves.Add(new JsonObject
                {
                    ["boss_flg"] = I(w, "boss_flg"),
                    ["min_fmt_switch_time"] = I(w, "min_fmt_switch_time", 10) * 100, // the seed in seconds, the game reads hundredths
                    ["max_fmt_switch_time"] = I(w, "max_fmt_switch_time", 20) * 100,
                    ["enemy"] = enemies,
                    ["drop_item"] = wd,
                });
            }
            long battleId = NextId("battle");
            State["active_battle"] = new JsonObject
            {
                ["battle_id"] = battleId, ["stage_id"] = I(s.Stage, "id"), ["area_id"] = I(s.Area, "id"), ["stage_type"] = s.Normal ? 1 : 2,
                ["deck_id"] = deckId, ["helper"] = helper == null ? 0 : I(helper, "user_id"), ["drops"] = drops, ["continues"] = 0,
            };
            var answer = new JsonObject
            {
                ["battle_id"] = battleId,
                ["stage_id"] = I(s.Stage, "id"),
                ["deck_id"] = deckId,
                ["helper_id"] = helper == null ? 0 : I(helper, "user_id"),
                ["character"] = ToArray(Longs(deck["character"]).Select(id => (JsonNode)CharJsonById(id)).Where(c => c != null)),
                ["stage"] = new JsonObject
                {
                    ["area_id"] = I(s.Area, "id"),
                    ["name"] = S(s.Stage, "name", ""),
                    ["action_cost"] = cost,
                    ["background_id"] = S(s.Stage, "background_id", S(s.Area, "bg_id", "B0001")),
                    ["bgm_id"] = S(s.Stage, "bgm_id", "31"), // the game's battle BGMs are 30-39
                    ["bgm_boss_id"] = S(s.Stage, "bgm_boss_id", "32"),
                    ["continue_cnt"] = I(s.Stage, "continue_cnt", 3),
                    ["adv_id"] = I(s.Stage, "adv_id"),
                },
                ["set"] = ToArray(Arr(b, "set").Select(x => (JsonNode)new JsonObject { ["heal_factor"] = I(x, "heal_factor"), ["ex_set"] = B(x, "ex_set") })),
                ["wave"] = waves,
                ["ex_reward"] = RewardPreview(b["ex_reward"]),
            };
            if (helper != null) answer["helper_char"] = FriendJson(helper)["character"].DeepClone();
            return answer;
        }

        /// <summary>Ends the running battle: on a win the stage's coins and exp, the drops, the first-clear reward, team rewards by the team's luck, the area reward when the area is all cleared; the next stages open.</summary>
        private JsonNode QuestEnd(JsonObject r)
        {
            var b = State["active_battle"] as JsonObject;
            if (b == null || I(b, "battle_id") != I(r, "battle_id")) throw new ApiError(999);
            State["active_battle"] = null;
            long result = I(r, "result");
            var answer = new JsonObject();
            var empty = new Func<JsonObject>(() => new JsonObject { ["item"] = new JsonArray(), ["character"] = new JsonArray() });
            answer["reward"] = empty();
            answer["drop_item"] = empty();
            answer["team_reward"] = new JsonArray();
            answer["helper_reward"] = 0;
            var s = FindStage(I(b, "stage_id"));
            if (result == 1 && s != null)
            {
                var def = BattleDef(s.Stage);
                var reward = (JsonObject)answer["reward"];
                if (I(s.Stage, "coin") > 0) Grant(new JsonArray(new JsonObject { ["object_id"] = Coin, ["num"] = I(s.Stage, "coin") }), reward);
                if (I(r, "ex") == 1) Grant(def["ex_reward"], reward);
                AddUserExp(I(s.Stage, "exp", 10));
                Grant(b["drops"], (JsonObject)answer["drop_item"]);
                if (I(s.Stage, "clear_cnt") == 0 && s.Stage["first_reward"] != null) answer["stage_reward"] = Grant(s.Stage["first_reward"]);
                bool areaWasCleared = AreaCleared(s.Area);
                s.Stage["clear_cnt"] = I(s.Stage, "clear_cnt") + 1;
                OpenNextStages(s);
                ProgressMissions(2, I(s.Stage, "id"));
                if (!areaWasCleared && AreaCleared(s.Area))
                {
                    ProgressMissions(1, I(s.Area, "id"));
                    if (s.Area["reward"] != null) answer["area_reward"] = Grant(s.Area["reward"]);
                }
                if (s.Normal) { NormalQuest["last_area"] = I(s.Area, "id"); NormalQuest["last_stage"] = I(s.Stage, "id"); }
                var deck = Arr(State, "decks").FirstOrDefault(d => I(d, "id") == I(b, "deck_id"));
                long luck = Longs(deck?["character"]).Select(FindChar).Where(c => c != null).Sum(c => I(c, "luck", 1));
                var helper = Arr(State, "users").FirstOrDefault(u => I(u, "user_id") == I(b, "helper"));
                if (helper != null)
                {
                    luck += I(helper["character"], "luck", 1);
                    // the helper's points (a friend's are quest_friend_reward_point in all, as the guest list tells), credited as friend gacha points
                    long points = I(helper, "status") == 1 ? ConfigInt("quest_friend_reward_point", 20) : ConfigInt("quest_helper_reward_point", 10);
                    answer["helper_reward"] = points;
                    AddItem("I9000004", points);
                }
                foreach (var t in Arr(def, "team_reward"))
                {
                    bool unlock = luck >= I(t, "unlock_num");
                    ((JsonArray)answer["team_reward"]).Add(new JsonObject
                    {
                        ["rank"] = I(t, "rank"), ["unlock_num"] = I(t, "unlock_num"), ["open_num"] = I(t, "open_num"), ["type"] = I(t, "type", 1),
                        ["unlock"] = unlock, ["open"] = unlock, ["rewards"] = unlock ? Grant(t["rewards"]) : empty(),
                    });
                }
            }
            answer["user_info"] = UserJson();
            return answer;
        }

        private bool AreaCleared(JsonObject area)
        {
            return AllStages().Where(x => x.Area == area).All(x => I(x.Stage, "clear_cnt") > 0);
        }

        /// <summary>Clearing a normal stage opens its hard one and the next normal; hard opens expert; the last normal opens the next area.</summary>
        private void OpenNextStages(StageRef s)
        {
            var stages = Arr(s.Area, "stage");
            if (s.Difficulty < 3 && stages[s.Index]?[Difficulties[s.Difficulty]] is JsonObject harder) harder["state"] = 1;
            if (s.Difficulty != 1) return;
            if (s.Index + 1 < stages.Count)
            {
                if (stages[s.Index + 1]?["normal"] is JsonObject next) next["state"] = 1;
            }
            else if (s.Normal)
            {
                var areas = Arr(NormalQuest, "area");
                int ai = areas.IndexOf(s.Area);
                if (ai >= 0 && ai + 1 < areas.Count && areas[ai + 1] is JsonObject na)
                {
                    na["state"] = 1;
                    if (Arr(na, "stage").FirstOrDefault()?["normal"] is JsonObject first) first["state"] = 1;
                }
            }
        }

        private JsonNode PvpInfo(JsonObject r)
        {
            var s = FindStage(I(r, "stage_id"));
            if (s == null) throw new ApiError(999);
            var list = new JsonArray();
            int k = 0;
            foreach (var u in Arr(State, "users").OrderBy(u => I(u, "status") == 1 ? 0 : 1).Take(3))
            {
                var f = FriendJson(u);
                var chara = f["character"];
                list.Add(new JsonObject
                {
                    ["user_info"] = new JsonObject
                    {
                        ["user_id"] = I(u, "user_id"), ["nickname"] = S(u, "nickname", ""), ["avatar_id"] = S(u, "avatar_id", "0"), ["level"] = I(u, "level", 1),
                        ["exp"] = I(u, "exp"), ["status"] = I(u, "status"), ["last_login"] = S(u, "last_login", NowString), ["support_code"] = S(u, "support_code", ""),
                    },
                    ["user_deck"] = ToArray(((u["deck"] as JsonArray) ?? new JsonArray(u["character"]?.DeepClone())).Select((c, i) => (JsonNode)TemplateJson(c, 2000000 + I(u, "user_id") * 10 + i))),
                    ["helper_info"] = new JsonObject
                    {
                        ["id"] = ++k, ["user_id"] = I(u, "user_id"), ["nickname"] = S(u, "nickname", ""), ["avatar_id"] = S(u, "avatar_id", "0"), ["level"] = I(u, "level", 1),
                        ["exp"] = I(u, "exp"), ["action_point"] = 0, ["tutorial"] = 999, ["last_ap_recovered_at"] = NowString,
                        ["last_logined_at"] = S(u, "last_login", NowString), ["created_at"] = S(u, "date", NowString), ["updated_at"] = NowString,
                    },
                    ["helper_character"] = chara.DeepClone(),
                });
            }
            return list;
        }

        /// <summary>debug/reset_stage_info: nothing cleared, only the first stage of the first area of each quest open.</summary>
        private void ResetStages()
        {
            foreach (var s in AllStages())
            {
                s.Stage["clear_cnt"] = 0;
                bool firstArea = s.Normal ? Arr(NormalQuest, "area").IndexOf(s.Area) == 0 : true;
                s.Stage["state"] = firstArea && s.Index == 0 && s.Difficulty == 1 ? 1 : 2;
            }
            var areas = Arr(NormalQuest, "area");
            for (int i = 0; i < areas.Count; i++) if (areas[i] is JsonObject a) a["state"] = i == 0 ? 1 : 2;
        }
    }
}
