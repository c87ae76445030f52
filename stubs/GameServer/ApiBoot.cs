// Stand-in for the game's server: boot, account, system and debug APIs (version/check, user/create, auth/login, the gets, debug/*).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class GameServer
    {
        private void RegisterApis()
        {
            // boot and account
            apis["version/check"] = VersionCheck;
            apis["user/create"] = UserCreate;
            apis["migration/apply"] = MigrationApply;
            apis["auth/login"] = AuthLogin;
            apis["system/config"] = r => SystemConfig();
            apis["user/get"] = r => UserJson();
            apis["helper/get"] = r => new JsonObject { ["helper"] = I(User, "helper") };
            apis["friend/get"] = r => ToArray(Arr(State, "users").Where(u => I(u, "status") != 0).Select(u => (JsonNode)FriendJson(u)));
            apis["login_bonus/get"] = r => LoginBonus();
            apis["item/get"] = r => Arr(State, "items").DeepClone();
            apis["present/get"] = r => PresentList();
            apis["master/banner"] = r => MasterBanners();
            apis["master/store"] = r => Arr(State, "store").DeepClone();
            apis["mission/get"] = r => ToArray(Arr(State, "missions").Select(m => (JsonNode)MissionJson(m)));
            apis["shop/get"] = r => Arr(State, "shops").DeepClone();
            apis["gacha/get"] = r => ToArray(Arr(State, "gachas").Where(IsOffered).Select(g => (JsonNode)GachaJson(g)));
            apis["character/get"] = r => ToArray(Characters.Select(c => (JsonNode)CharJson((JsonObject)c)));
            apis["deck/get"] = r => Arr(State, "decks").DeepClone();
            apis["master/version"] = r => ToArray(Obj(State, "master_versions").Select(kv => (JsonNode)new JsonObject { ["table_name"] = kv.Key, ["version"] = ToLong(kv.Value) }));
            apis["character/history"] = r => Arr(State, "history").DeepClone();
            apis["migration/reset"] = r => { Obj(State, "account")["migration_code"] = NewCode(); return MigrationGet(); };
            apis["migration/get"] = r => MigrationGet();
            apis["user/change_name"] = ChangeName;
            apis["tutorial/set"] = r => { User["tutorial"] = I(r, "tutorial"); return new JsonObject { ["tutorial"] = I(User, "tutorial") }; };
            apis["system/ping"] = r => new JsonObject();
            apis["log/error"] = r => { Arr(State, "error_logs").Add(new JsonObject { ["tag"] = S(r, "tag", ""), ["info"] = S(r, "info", ""), ["date"] = NowString }); return new JsonObject(); };
            RegisterPortalApis();
            RegisterQuestApis();
            RegisterDebugApis();
        }

        // Version: the client's version below version.min_version (or listed in version.invalid) answers env 0 (GameConfig.EnvTypes.Invalid); else version.env (1 = Develop).
        private JsonNode VersionCheck(JsonObject r)
        {
            var v = Obj(State, "version");
            string version = S(r, "version", "");
            bool invalid = (v["invalid"] as JsonArray ?? new JsonArray()).Any(x => x != null && x.ToString() == version)
                           || CompareVersions(version, S(v, "min_version", "0")) < 0;
            return new JsonObject { ["env"] = invalid ? 0 : I(v, "env", 1) };
        }

        private static int CompareVersions(string a, string b)
        {
            var pa = a.Split('.');
            var pb = b.Split('.');
            for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
            {
                long x = 0, y = 0;
                if (i < pa.Length) long.TryParse(pa[i], out x);
                if (i < pb.Length) long.TryParse(pb[i], out y);
                if (x != y) return x < y ? -1 : 1;
            }
            return 0;
        }

        private string NewSecret() { return Guid.NewGuid().ToString("N"); }

        private string NewCode()
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            var c = new char[10];
            for (int i = 0; i < c.Length; i++) c[i] = chars[Rng.Next(chars.Length)];
            return new string(c);
        }

        // A new account for the one player: new uuid and password, the name stored, the tutorial restarted.
        private JsonNode UserCreate(JsonObject r)
        {
            string name = (S(r, "name", "") ?? "").Trim();
            if (name.Length == 0) throw new ApiError(999);
            var acc = Obj(State, "account");
            acc["uuid"] = NewSecret();
            acc["password"] = NewSecret();
            acc["session"] = null;
            User["nickname"] = name;
            User["tutorial"] = 0;
            return new JsonObject { ["uuid"] = S(acc, "uuid"), ["password"] = S(acc, "password") };
        }

        private JsonNode MigrationApply(JsonObject r)
        {
            var acc = Obj(State, "account");
            string code = S(r, "code", "");
            if (string.IsNullOrEmpty(code) || !string.Equals(code, S(acc, "migration_code"), StringComparison.OrdinalIgnoreCase)) throw new ApiError(103002);
            acc["migration_code"] = null;
            acc["password"] = NewSecret();
            acc["session"] = null;
            return new JsonObject { ["uuid"] = S(acc, "uuid"), ["password"] = S(acc, "password") };
        }

        private JsonNode AuthLogin(JsonObject r)
        {
            var acc = Obj(State, "account");
            if (S(r, "uuid") != S(acc, "uuid") || S(r, "password") != S(acc, "password") || string.IsNullOrEmpty(S(r, "uuid"))) throw new ApiError(103001);
            acc["session"] = NewSecret();
            return new JsonObject { ["session"] = S(acc, "session"), ["is_admin"] = B(acc, "is_admin"), ["support_code"] = S(acc, "support_code", "") };
        }

        private JsonNode MigrationGet()
        {
            var acc = Obj(State, "account");
            if (string.IsNullOrEmpty(S(acc, "migration_code"))) acc["migration_code"] = NewCode();
            return new JsonObject { ["code"] = S(acc, "migration_code") };
        }

        private JsonNode ChangeName(JsonObject r)
        {
            string name = (S(r, "name", "") ?? "").Trim();
            if (name.Length == 0 || name.Length > 12) throw new ApiError(999);
            User["nickname"] = name;
            return new JsonObject { ["nickname"] = name };
        }

        // Config values written as "page/..." are served by this server: answered as full URLs.
        private JsonObject SystemConfig()
        {
            var o = new JsonObject();
            foreach (var kv in Config)
            {
                string s = kv.Value is JsonValue && kv.Value.GetValueKind() == System.Text.Json.JsonValueKind.String ? kv.Value.GetValue<string>() : null;
                o[kv.Key] = s != null && s.StartsWith("page/") ? Url + s : kv.Value?.DeepClone();
            }
            return o;
        }

        private JsonArray MasterBanners()
        {
            var list = (JsonArray)Arr(State, "banners").DeepClone();
            foreach (var b in list.OfType<JsonObject>())
            {
                string u = S(b, "url", "");
                if (u.StartsWith("page/")) b["url"] = Url + u;
            }
            return list;
        }

        // ---- login bonus: once a day after the tutorial, today's rewards go to the present box ----

        private JsonNode LoginBonus()
        {
            var lb = Obj(State, "login_bonus");
            string today = Now.ToString("yyyy-MM-dd");
            if (I(User, "tutorial") != 999 || S(lb, "last_date") == today) return new JsonArray();
            bool continuous = S(lb, "last_date") == Now.AddDays(-1).ToString("yyyy-MM-dd");
            lb["last_date"] = today;
            lb["total_day"] = I(lb, "total_day") + 1;
            lb["continuous_day"] = continuous ? I(lb, "continuous_day") + 1 : 1;
            var list = new JsonArray();
            var todays = new List<string>();
            foreach (var bonus in Arr(lb, "bonuses").OfType<JsonObject>())
            {
                var days = Arr(bonus, "rewards");
                if (days.Count == 0) continue;
                long day = ((I(lb, "total_day") - 1) % days.Count) + 1;
                var rewardList = new JsonArray();
                for (int i = 0; i < days.Count; i++)
                {
                    var rewards = new JsonArray();
                    foreach (var rw in (days[i] as JsonArray) ?? new JsonArray())
                    {
                        rewards.Add(new JsonObject { ["object_id"] = S(rw, "object_id"), ["name"] = S(rw, "name", ""), ["num"] = I(rw, "num", 1), ["receive_flg"] = i + 1 <= day ? 1 : 0 });
                        if (i + 1 != day) continue;
                        AddPresent(S(rw, "object_id"), I(rw, "num", 1), S(bonus, "name", "Login bonus"), "Day " + day + " login bonus");
                        todays.Add(S(bonus, "name", "") + " day " + day + ": " + S(rw, "name", "") + " x" + I(rw, "num", 1));
                    }
                    rewardList.Add(new JsonObject { ["day"] = i + 1, ["reward"] = rewards });
                }
                list.Add(new JsonObject { ["kind"] = I(bonus, "kind", 1), ["name"] = S(bonus, "name", ""), ["direction_flg"] = I(bonus, "direction_flg", 0), ["day"] = day, ["reward_list"] = rewardList });
            }
            return new JsonObject
            {
                ["total_day"] = I(lb, "total_day"),
                ["continuous_day"] = I(lb, "continuous_day"),
                ["login_bonus_list"] = list,
                // the dialog tells the day's rewards
                ["dialog"] = new JsonObject { ["title"] = S(Obj(lb, "dialog"), "title", ""), ["message"] = string.Join("\n", todays.Append(S(Obj(lb, "dialog"), "message", ""))) },
            };
        }

        // ---- debug/* ----

        private void RegisterDebugApis()
        {
            apis["debug/login_reset"] = r => { Obj(State, "login_bonus")["last_date"] = null; return new JsonObject(); };
            apis["debug/cache_clear"] = r => { foreach (var k in Obj(State, "master_versions").Select(kv => kv.Key).ToList()) Obj(State, "master_versions")[k] = I(Obj(State, "master_versions"), k) + 1; return new JsonObject(); };
            apis["debug/campaign_code_reset"] = r => new JsonObject();
            apis["debug/invite_reset"] = r => new JsonObject();
            apis["debug/tutorial_reset"] = r => { User["tutorial"] = 0; return new JsonObject(); };
            apis["debug/tutorial_finish"] = r => { User["tutorial"] = 999; return new JsonObject(); };
            apis["debug/init_all_characters"] = r => { foreach (var c in Characters.OfType<JsonObject>()) { c["level"] = 1; c["exp"] = 0; } return new JsonObject(); };
            apis["debug/set_all_characters_max"] = r =>
            {
                foreach (var c in Characters.OfType<JsonObject>()) { long max = I(CharDef(S(c, "character_id")), "max_level", 20); c["level"] = max; c["exp"] = CharMinExp(max); }
                return new JsonObject();
            };
            apis["debug/get_all_characters"] = r =>
            {
                foreach (var kv in Obj(State, "character_defs").ToList())
                    if (!B(kv.Value, "enemy") && !Characters.Any(c => S(c, "character_id") == kv.Key)) NewChar(kv.Key);
                return new JsonObject();
            };
            apis["debug/clear_stage_info"] = r => { foreach (var s in AllStages()) { s.Stage["state"] = 1; s.Stage["clear_cnt"] = Math.Max(1, I(s.Stage, "clear_cnt")); } return new JsonObject(); };
            apis["debug/reset_stage_info"] = r => { ResetStages(); return new JsonObject(); };
            apis["debug/remove_friend"] = r => { foreach (var u in Arr(State, "users").OfType<JsonObject>()) u["status"] = 0; return new JsonObject(); };
            apis["debug/mission_set_all"] = r => { foreach (var m in Arr(State, "missions").OfType<JsonObject>()) { m["status"] = I(r, "status"); m["count"] = I(r, "status") == 0 ? 0 : I(m, "max_count", 1); } return new JsonObject(); };
            apis["debug/set_action_point"] = r =>
            {
                User["action_point"] = Math.Max(0, I(r, "action_point"));
                User["last_recover_date"] = NowUnix;
                return new JsonObject { ["action_point"] = I(User, "action_point"), ["max_action_point"] = I(User, "max_action_point", 20) };
            };
            apis["debug/level_up"] = r => { SetUserLevel(I(r, "level", 1)); return UserJson(); };
            apis["debug/add_friend"] = r =>
            {
                for (long i = 0; i < I(r, "count"); i++)
                {
                    long id = NextId("user");
                    Arr(State, "users").Add(new JsonObject
                    {
                        ["user_id"] = id, ["nickname"] = "Friend " + id, ["avatar_id"] = "C00100", ["level"] = 10, ["exp"] = UserMinExp(10), ["status"] = 1,
                        ["last_login"] = NowString, ["date"] = NowString, ["support_code"] = (900000000000L + id).ToString(),
                        ["character"] = new JsonObject { ["character_id"] = "C00100", ["level"] = 10 },
                    });
                }
                return new JsonObject();
            };
            apis["debug/item_gain"] = r =>
            {
                string id = S(r, "item_id", "");
                if (string.IsNullOrEmpty(id)) throw new ApiError(999);
                var it = AddItem(id, 0);
                it["num"] = Math.Max(0, I(r, "num"));
                return new JsonArray(it.DeepClone());
            };
            apis["debug/present_send"] = r =>
            {
                string id = S(r, "object_id", "");
                if (string.IsNullOrEmpty(id)) throw new ApiError(999);
                AddPresent(id, Math.Max(1, I(r, "num", 1)), "Admin", "Debug present");
                return new JsonObject();
            };
        }
    }
}
