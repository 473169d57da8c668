/*
 * Parses a card growth result: a Diff of the card's new values, the updated Card, and three
 * experience figures read from before_* keys. Both nested objects are optional and stay null when
 * their key is missing or null. A null raw dictionary leaves everything at its C# default.
 */
using System;
using System.Collections.Generic;

namespace Quavibex.Models
{
    public class GrowthCard
    {
        public Diff diff;
        public Card card;
        public Int64 beforeStartExp;
        public Int64 beforeExp;
        public Int64 beforeNextExp;
        
        public GrowthCard(JsonDictionary raw)
        {
            if (raw == null)
            {
                return;
            }

            if (raw.ContainsKey("diff") && raw["diff"] != null)
            {
                var diffDic = (JsonDictionary) raw["diff"];
                diff = new Diff(diffDic);
            }

            if (raw.ContainsKey("card") && raw["card"] != null)
            {
                var cardDictionary = (JsonDictionary) raw["card"];
                card = new Card(cardDictionary);
            }

            // The before_ values are read after the nested objects but do not depend on them; each
            // takes 0 when absent.
            beforeStartExp = raw.GetValue("before_start_exp", (Int64)0);
            beforeExp = raw.GetValue("before_exp", (Int64)0);
            beforeNextExp = raw.GetValue("before_next_exp", (Int64)0);
        }

        /// <summary>
        /// Reads one card's stats, skill list and promotion data. skillList is null unless skills
        /// is present and non-null, and each entry must be a JsonDictionary.
        /// </summary>
        public class Diff
        {
            public Int64 cardSeqId;
            public Int64 exp;
            public Int64 level;
            public Int64 maxHp;
            public Int64 str;
            public Int64 inte;
            public Int64 vit;
            public Int64 agi;
            public Int64 pie;
            public Int64 luk;
            public List<Skill> skillList;
            public bool canPromote;
            public Int64 soul;

            public Diff(JsonDictionary jsonDictionary)
            {
                if (jsonDictionary == null)
                {
                    return;
                }
                
                // Every stat is an Int64 with a GetValue default of 0.
                cardSeqId = jsonDictionary.GetValue("card_seq_id", (Int64) 0);
                level = jsonDictionary.GetValue("level", (Int64) 0);
                exp = jsonDictionary.GetValue("exp", (Int64) 0);
                maxHp = jsonDictionary.GetValue("max_hp", (Int64) 0);
                str = jsonDictionary.GetValue("str", (Int64) 0);
                inte = jsonDictionary.GetValue("inte", (Int64) 0);
                vit = jsonDictionary.GetValue("vit", (Int64) 0);
                agi = jsonDictionary.GetValue("agi", (Int64) 0);
                pie = jsonDictionary.GetValue("pie", (Int64) 0);
                luk = jsonDictionary.GetValue("luk", (Int64) 0);

                if (jsonDictionary.ContainsKey("skills") && jsonDictionary["skills"] != null)
                {
                    skillList = new List<Skill>();
                    var collection = (JsonCollection) jsonDictionary["skills"];
                    collection.ForEach(dictionary =>
                    {
                        skillList.Add(new Skill((JsonDictionary) dictionary));
                    });
                }
                
                // canPromote takes false and soul takes 0 when their keys are absent.
                canPromote = jsonDictionary.GetValue("can_promote", false);
                soul = jsonDictionary.GetValue("soul", (Int64) 0);
            }
        }
    }
}
