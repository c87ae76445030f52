// Stand-in for the game's server: portal APIs (gacha, characters, friends, presents, missions, gem store, gem shop).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class GameServer
    {
        private void RegisterPortalApis()
        {
            apis["gacha/play"] = GachaPlay;
            apis["character/combine"] = Combine;
            apis["character/evol_info"] = EvolInfo;
            apis["character/evol"] = Evol;
            apis["character/sale"] = Sale;
            apis["helper/set"] = HelperSet;
            apis["friend/remove"] = r => FriendChange(r, 1, 0);
            apis["friend/request"] = FriendRequest;
            apis["friend/accept"] = r => FriendChange(r, 21, 1);
            apis["friend/refuse"] = r => FriendChange(r, 21, 0);
            apis["friend/refuse_all"] = r => { foreach (var u in Arr(State, "users").Where(u => I(u, "status") == 21).OfType<JsonObject>()) u["status"] = 0; return new JsonObject(); };
            apis["friend/search"] = FriendSearch;
            apis["present/receive"] = PresentReceive;
            apis["mission/gain"] = MissionGain;
            apis["store/month_cash"] = r => new JsonObject { ["cash"] = MonthCash() };
            apis["store/buy"] = StoreBuy;
            apis["shop/buy"] = ShopBuy;
        }

        // ---- gacha ----

        private JsonObject GachaJson(JsonNode g)
        {
            var o = (JsonObject)g.DeepClone();
            o.Remove("pool");
            return o;
        }

        /// <summary>A tutorial gacha (the tutorial's first draw) is offered only until the tutorial is finished (999).</summary>
        private bool IsOffered(JsonNode g)
        {
            return !B(g, "tutorial_only") || I(User, "tutorial") != 999;
        }

        /// <summary>Draws draw_count characters from the gacha's pool (weighted). 109001 unknown gacha (or no longer offered), 109002 draw count not offered, 104001 short of its item, 109003 box full.</summary>
        private JsonNode GachaPlay(JsonObject r)
        {
            long gachaId = I(r, "gacha_id"), count = I(r, "draw_count");
            var g = Arr(State, "gachas").OfType<JsonObject>().FirstOrDefault(x => I(x, "gacha_id") == gachaId);
            if (g == null || !IsOffered(g)) throw new ApiError(109001);
            var prices = Arr(g, "price_list");
            var price = prices.FirstOrDefault(p => I(p, "draw_count") == count);
            long cost;
            if (price != null) cost = I(price, "consume_num");
            else if (I(g, "max_auto_count") > 0 && count > 0 && count <= I(g, "max_auto_count") && prices.Count > 0) cost = count * I(prices[0], "consume_num");
            else throw new ApiError(109002);
            var pool = Arr(g, "pool");
            if (pool.Count == 0) throw new ApiError(109001);
            if (Characters.Count + count > BoxCapacity) throw new ApiError(109003);
            string item = S(g, "consume_item_id", PaidGem);
            Charge(item, cost);
            long total = pool.Sum(p => Math.Max(0, I(p, "weight", 1)));
            var drawn = new JsonArray();
            for (long i = 0; i < count; i++)
            {
                long pick = (long)(Rng.NextDouble() * total);
                JsonNode chosen = pool[pool.Count - 1];
                foreach (var p in pool)
                {
                    pick -= Math.Max(0, I(p, "weight", 1));
                    if (pick < 0) { chosen = p; break; }
                }
                drawn.Add(CharJson(NewChar(S(chosen, "character_id"), I(chosen, "level", 1))));
            }
            var remaining = (item == PaidGem || item == FreeGem) ? ItemsNow(PaidGem, FreeGem) : ItemsNow(item);
            return new JsonObject { ["remaining_item"] = remaining, ["character"] = drawn };
        }

        // ---- characters ----

        private JsonObject OwnedChar(JsonObject r, string key = "id")
        {
            var c = FindChar(I(r, key, -1));
            if (c == null) throw new ApiError(999);
            return c;
        }

        private List<JsonObject> Materials(JsonObject r, JsonObject baseChar)
        {
            var ids = Longs(r["material"]);
            var list = new List<JsonObject>();
            foreach (var id in ids)
            {
                var m = FindChar(id);
                if (m == null || m == baseChar || list.Contains(m) || InAnyDeck(id) || id == I(User, "helper")) throw new ApiError(999);
                list.Add(m);
            }
            return list;
        }

        /// <summary>Feeds materials to a base: each material's material_exp * its level (x1.5 of the base's element, as the game's estimate), all x1, x1.5, x2 on success 1-3;
        /// skill level +1 per material of the same character, costs level * count * combine_coin_cost_base coins (104002 when short). simulate computes without applying.</summary>
        private JsonNode Combine(JsonObject r)
        {
            var baseChar = OwnedChar(r);
            var mats = Materials(r, baseChar);
            if (mats.Count == 0 || mats.Count > ConfigInt("combine_material_max_count", 5)) throw new ApiError(999);
            bool simulate = B(r, "simulate");
            long level = I(baseChar, "level", 1);
            long coin = level * mats.Count * ConfigInt("combine_coin_cost_base", 100);
            long success = 1;
            if (!simulate)
            {
                double roll = Rng.NextDouble();
                success = roll < 0.05 ? 3 : roll < 0.2 ? 2 : 1;
            }
            double factor = success == 3 ? 2.0 : success == 2 ? 1.5 : 1.0;
            long element = I(CharDef(S(baseChar, "character_id")), "element", 1);
            long gained = (long)(mats.Sum(m => I(CharDef(S(m, "character_id")), "material_exp", 50) * I(m, "level", 1) * (I(CharDef(S(m, "character_id")), "element", 1) == element ? 1.5 : 1.0)) * factor);
            var result = (JsonObject)baseChar.DeepClone();
            long maxLevel = I(CharDef(S(baseChar, "character_id")), "max_level", 20);
            long exp = Math.Min(I(baseChar, "exp", CharMinExp(level)) + gained, CharMinExp(maxLevel));
            while (level < maxLevel && exp >= CharMinExp(level + 1)) level++;
            result["exp"] = exp;
            result["level"] = level;
            var skill = Obj(State, "skills")[I(CharDef(S(baseChar, "character_id")), "skill_id").ToString()];
            long same = mats.Count(m => S(m, "character_id") == S(baseChar, "character_id"));
            result["skill_level"] = Math.Min(I(skill, "max", 1), I(baseChar, "skill_level", 1) + same);
            result["luck"] = Math.Min(I(CharDef(S(baseChar, "character_id")), "max_luck", 5), I(baseChar, "luck", 1) + same);
            if (!simulate)
            {
                Charge(Coin, coin);
                foreach (var kv in result.ToList()) baseChar[kv.Key] = kv.Value?.DeepClone();
                RemoveChars(mats.Select(m => I(m, "id")));
            }
            return new JsonObject
            {
                ["simulate"] = simulate,
                ["material"] = ToArray(mats.Select(m => (JsonNode)I(m, "id"))),
                ["result"] = new JsonObject { ["character"] = CharJson(result), ["success"] = success, ["use_coin"] = coin },
            };
        }

        private JsonObject EvolDef(JsonObject c)
        {
            return CharDef(S(c, "character_id"))["evol"] as JsonObject;
        }

        private JsonNode EvolInfo(JsonObject r)
        {
            var c = OwnedChar(r);
            var evol = new JsonArray();
            var e = EvolDef(c);
            if (e != null)
            {
                evol.Add(new JsonObject
                {
                    ["evol_id"] = 1,
                    ["result"] = TemplateJson(new JsonObject { ["character_id"] = S(e, "to"), ["luck"] = I(c, "luck", 1), ["skill_level"] = I(c, "skill_level", 1) }),
                    ["material"] = ToArray(Arr(e, "material").Select(m => (JsonNode)TemplateJson(new JsonObject { ["character_id"] = m.ToString(), ["luck"] = 0 }))),
                    ["use_coin"] = I(e, "coin"),
                });
            }
            return new JsonObject { ["id"] = I(c, "id"), ["evol"] = evol };
        }

        /// <summary>Evolves a max-level character with its path's materials (by character_id, in order) into a new character; decks and helper follow.</summary>
        private JsonNode Evol(JsonObject r)
        {
            var c = OwnedChar(r);
            var e = EvolDef(c);
            if (e == null || I(r, "evol_id", 1) != 1) throw new ApiError(999);
            long maxLevel = I(CharDef(S(c, "character_id")), "max_level", 20);
            if (I(c, "level") < maxLevel) throw new ApiError(999);
            var need = Arr(e, "material").Select(x => x.ToString()).ToList();
            var ids = Longs(r["material"]);
            var mats = new List<JsonObject>();
            foreach (var id in ids)
            {
                var m = FindChar(id);
                if (m == null || m == c || mats.Contains(m) || InAnyDeck(id) || id == I(User, "helper")) throw new ApiError(999);
                mats.Add(m);
            }
            var have = mats.Select(m => S(m, "character_id")).OrderBy(x => x).ToList();
            if (!have.SequenceEqual(need.OrderBy(x => x))) throw new ApiError(999);
            Charge(Coin, I(e, "coin"));
            var n = NewChar(S(e, "to"));
            n["luck"] = I(c, "luck", 1);
            n["skill_level"] = I(c, "skill_level", 1);
            long oldId = I(c, "id"), newId = I(n, "id");
            RemoveChars(mats.Select(m => I(m, "id")).Concat(new[] { oldId }));
            foreach (var d in Arr(State, "decks").OfType<JsonObject>())
                d["character"] = ToArray(Longs(d["character"]).Select(x => (JsonNode)(x == oldId ? newId : x)));
            if (I(User, "helper") == oldId) User["helper"] = newId;
            long maxCost = I(User, "max_deck_cost", 30);
            bool costOver = Arr(State, "decks").Any(d => Longs(d["character"]).Sum(x => { var ch = FindChar(x); return ch == null ? 0 : I(CharDef(S(ch, "character_id")), "cost", 3); }) > maxCost);
            return new JsonObject
            {
                ["evol"] = new JsonObject
                {
                    ["evol_id"] = 1,
                    ["result"] = CharJson(n),
                    ["material"] = ToArray(mats.Select(m => (JsonNode)I(m, "id"))),
                    ["use_coin"] = I(e, "coin"),
                    ["cost_over"] = costOver,
                    ["deck"] = Arr(State, "decks").DeepClone(),
                },
            };
        }

        /// <summary>Sells characters (not in a deck, not the helper, at most character_sale_max_count): their prices credited in coins.</summary>
        private JsonNode Sale(JsonObject r)
        {
            var ids = Longs(r["id"]).Distinct().ToList();
            if (ids.Count == 0 || ids.Count > ConfigInt("character_sale_max_count", 10)) throw new ApiError(999);
            long total = 0;
            foreach (var id in ids)
            {
                var c = FindChar(id);
                if (c == null || InAnyDeck(id) || id == I(User, "helper")) throw new ApiError(999);
                total += I(CharJson(c), "price");
            }
            RemoveChars(ids);
            AddItem(Coin, total);
            return new JsonObject { ["item"] = ItemJson(Coin, total), ["id"] = ToArray(ids.Select(x => (JsonNode)x)) };
        }

        private JsonNode HelperSet(JsonObject r)
        {
            long id = I(r, "helper");
            if (FindChar(id) == null) throw new ApiError(999);
            User["helper"] = id;
            return new JsonObject { ["helper"] = id };
        }

        // ---- friends: status 0 none, 1 friend, 11 request sent, 21 request received ----

        private JsonObject FriendJson(JsonNode u)
        {
            return new JsonObject
            {
                ["user_id"] = I(u, "user_id"),
                ["nickname"] = S(u, "nickname", ""),
                ["avatar_id"] = S(u, "avatar_id", "0"),
                ["level"] = I(u, "level", 1),
                ["exp"] = I(u, "exp"),
                ["status"] = I(u, "status"),
                ["last_login"] = S(u, "last_login", NowString),
                ["date"] = S(u, "date", NowString),
                ["support_code"] = S(u, "support_code", ""),
                ["character"] = TemplateJson(u["character"] ?? new JsonObject { ["character_id"] = "C00100" }, 1000000 + I(u, "user_id")),
            };
        }

        /// <summary>An other player by user_id; 110001 when unknown.</summary>
        private JsonObject OtherUser(JsonObject r)
        {
            long id = I(r, "user_id", -1);
            var u = Arr(State, "users").OfType<JsonObject>().FirstOrDefault(x => I(x, "user_id") == id);
            if (u == null) throw new ApiError(110001);
            return u;
        }

        private JsonNode FriendChange(JsonObject r, long from, long to)
        {
            var u = OtherUser(r);
            if (I(u, "status") != from) throw new ApiError(110001);
            if (to == 1 && FriendCount() >= I(User, "max_friend_count", 20)) throw new ApiError(110002);
            u["status"] = to;
            u["date"] = NowString;
            return new JsonObject();
        }

        private long FriendCount() { return Arr(State, "users").Count(u => I(u, "status") == 1); }

        /// <summary>Sends a request (0 → 11); a pending request from them (21) makes friends. 110005 already friends, 110004 already requested, 110002 list full.</summary>
        private JsonNode FriendRequest(JsonObject r)
        {
            var u = OtherUser(r);
            long st = I(u, "status");
            if (st == 1) throw new ApiError(110005);
            if (st == 11) throw new ApiError(110004);
            if (FriendCount() >= I(User, "max_friend_count", 20)) throw new ApiError(110002);
            u["status"] = st == 21 ? 1 : 11;
            u["date"] = NowString;
            return new JsonObject();
        }

        private JsonNode FriendSearch(JsonObject r)
        {
            string code = S(r, "support_code", "");
            var u = Arr(State, "users").FirstOrDefault(x => S(x, "support_code") == code);
            if (u == null || string.IsNullOrEmpty(code)) throw new ApiError(110001);
            return FriendJson(u);
        }

        // ---- presents ----

        private JsonObject PresentList()
        {
            var list = ToArray(Arr(State, "presents").Select(p => p.DeepClone()));
            return new JsonObject { ["count"] = list.Count, ["present_list"] = list };
        }

        private void AddPresent(string objectId, long num, string from, string title)
        {
            bool chara = objectId.StartsWith("C");
            string name = chara ? S(CharDef(objectId), "name", objectId) : S(ItemDef(objectId) ?? FindItem(objectId), "name", objectId);
            Arr(State, "presents").Add(new JsonObject
            {
                ["id"] = NextId("present"),
                ["object_name"] = chara ? "character" : "item",
                ["object_id"] = objectId,
                ["num"] = num,
                ["kind"] = chara ? 2 : 1,
                ["name"] = name,
                ["description"] = name + " x" + num,
                ["message"] = title,
                ["from_user_id"] = 0,
                ["from_user_name"] = from,
                ["expired_date"] = Fmt(Now.AddDays(30)),
                ["created_at"] = NowString,
                ["title"] = title,
            });
        }

        /// <summary>Receives presents: items credited, characters created while the box has room (else character_error and the present stays).</summary>
        private JsonNode PresentReceive(JsonObject r)
        {
            var ids = Longs(r["present_id"]);
            var presents = Arr(State, "presents");
            var info = new JsonObject { ["item"] = new JsonArray(), ["character"] = new JsonArray() };
            bool charError = false;
            foreach (var id in ids)
            {
                var p = presents.FirstOrDefault(x => I(x, "id") == id);
                if (p == null) continue;
                if (GrantOne(S(p, "object_id"), I(p, "num", 1), (JsonArray)info["item"], (JsonArray)info["character"], true)) presents.Remove(p);
                else charError = true;
            }
            return new JsonObject { ["present_info"] = info, ["character_error"] = charError, ["new_list"] = PresentList() };
        }

        // ---- missions: status 0 open, 1 cleared (reward waiting), 2 reward received ----

        private JsonObject MissionJson(JsonNode m)
        {
            var o = (JsonObject)m.DeepClone();
            o.Remove("name");
            o.Remove("description");
            o["reward"] = RewardPreview(m["reward"]);
            return o;
        }

        /// <summary>Grants a cleared mission's reward. 111004 unknown mission, 111005 not cleared yet, 111006 reward already received.</summary>
        private JsonNode MissionGain(JsonObject r)
        {
            long id = I(r, "mission_id");
            var m = Arr(State, "missions").OfType<JsonObject>().FirstOrDefault(x => I(x, "id") == id);
            if (m == null) throw new ApiError(111004);
            if (I(m, "status") != 1) throw new ApiError(I(m, "status") == 0 ? 111005 : 111006);
            m["status"] = 2;
            return new JsonObject { ["mission_id"] = id, ["status"] = 2, ["reward"] = Grant(m["reward"]) };
        }

        /// <summary>Counts a mission's progress for a cleared stage/area (link 2 stage, 1 area, value its id).</summary>
        private void ProgressMissions(long link, long value)
        {
            foreach (var m in Arr(State, "missions").OfType<JsonObject>())
            {
                if (I(m, "link") != link || I(m, "value") != value || I(m, "status") != 0) continue;
                m["count"] = I(m, "count") + 1;
                if (I(m, "count") >= I(m, "max_count", 1)) m["status"] = 1;
            }
        }

        // ---- gem store (real money) and gem shop ----

        private long MonthCash()
        {
            string month = Now.ToString("yyyy-MM");
            return Arr(State, "purchases").Where(p => (S(p, "date") ?? "").StartsWith(month)).Sum(p => I(p, "price"));
        }

        /// <summary>Credits the gems of the product named (buy_cash paid, free_cash free); unknown product 999.</summary>
        private JsonNode StoreBuy(JsonObject r)
        {
            string pid = S(r, "product_id", "");
            var p = Arr(State, "store").FirstOrDefault(x => S(x, "product_id") == pid);
            if (p == null) throw new ApiError(999);
            AddItem(PaidGem, I(p, "buy_cash"));
            AddItem(FreeGem, I(p, "free_cash"));
            Arr(State, "purchases").Add(new JsonObject { ["product_id"] = pid, ["price"] = I(p, "price"), ["date"] = NowString });
            return ItemsNow(PaidGem, FreeGem);
        }

        /// <summary>Spends gems: shop 1 refills stamina (105002 when full), 2 widens the character box, 3 buys a continue. 104001 when short of gems.</summary>
        private JsonNode ShopBuy(JsonObject r)
        {
            long shopId = I(r, "shop_id");
            var shop = Arr(State, "shops").OfType<JsonObject>().FirstOrDefault(x => I(x, "shop_id") == shopId);
            if (shop == null) throw new ApiError(999);
            long kind = I(shop, "kind");
            var result = new JsonArray();
            var items = new JsonArray();
            if (kind == 2)
            {
                RecoverStamina();
                if (I(User, "action_point") >= I(User, "max_action_point", 20)) throw new ApiError(105002);
            }
            if (kind == 3 && BoxCapacity >= 300) throw new ApiError(105003);
            string item = S(shop, "consume_item_id", PaidGem);
            Charge(item, I(shop, "consume_num"));
            shop["buy_count"] = I(shop, "buy_count") + 1;
            if (kind == 2)
            {
                User["action_point"] = I(User, "action_point") + I(User, "max_action_point", 20);
                User["last_recover_date"] = NowUnix;
                result.Add(new JsonObject { ["effect_type"] = 101, ["after"] = I(User, "action_point") });
            }
            else if (kind == 3)
            {
                long add = Math.Min(300 - BoxCapacity, I((shop["shop_goods"] as JsonArray)?.FirstOrDefault(), "num", 5));
                AddItem(BoxSize, add);
                items.Add(new JsonObject { ["item_id"] = BoxSize, ["num"] = add });
            }
            else if (kind == 4)
            {
                var battle = State["active_battle"] as JsonObject;
                if (battle != null) battle["continues"] = I(battle, "continues") + 1;
                result.Add(new JsonObject { ["effect_type"] = 121, ["after"] = battle == null ? 0 : I(battle, "continues") });
            }
            var remaining = (item == PaidGem || item == FreeGem) ? ItemsNow(PaidGem, FreeGem) : ItemsNow(item);
            return new JsonObject { ["remaining_item"] = remaining, ["result"] = result, ["item"] = items };
        }
    }
}
