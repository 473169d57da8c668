/*
 * Parses the response to giving a gift: the like or dislike reaction, lists of voices, skills and
 * card quests, optional event card and event message blocks, and the updated card. The constructor
 * and each nested class return on a null dictionary. Every list or nested object is created only
 * when its key is present with a non-null value, so any of them can be null after parsing. Voice,
 * CardQuest, EventMessageInfo and EventGetardInfo are flat readers that use typed GetValue
 * defaults.
 */
using System;
using System.Collections.Generic;

namespace Quavibex.Models
{
    public class GiftGive
    {
        public Int64 likesAndDislikes;
        public List<Voice> voiceList;
        public List<Skill> skillList;
        public List<CardQuest> cardQuestList;
        public EventGetardInfo eventGetardInfo;
        public EventMessageInfo eventMessageInfo;
        public Card card;
        
        /// <summary>好き嫌いの種類</summary>
        public static class LikeType
        {
            /// <summary>
            /// Declared long, the same type as likesAndDislikes. That field's GetValue default of 0
            /// equals Dislike, so a missing key reads the same as Dislike.
            /// </summary>
            public const long Dislike = 0;  // きらい
            public const long Hate = 1;     // 激しく嫌い
            public const long Like = 2;     // 好き
            public const long Supprise = 3; // 激しく好き
        }
        
        public GiftGive(JsonDictionary jsonDictionary)
        {
            if (jsonDictionary == null)
            {
                return;
            }
            
            likesAndDislikes = jsonDictionary.GetValue("likes_and_dislikes", (Int64)0);
            // A null voiceList means the key was absent or null; an empty list means it was
            // present with no entries. The same holds for skillList and cardQuestList. Each
            // element must be a JsonDictionary for its cast to succeed.
            if (jsonDictionary.ContainsKey("voices") && jsonDictionary["voices"] != null)
            {
                voiceList = new List<Voice>();
                var collection = (JsonCollection) jsonDictionary["voices"];
                collection.ForEach(dictionary =>
                {
                    voiceList.Add(new Voice((JsonDictionary) dictionary));
                });
            }

            if (jsonDictionary.ContainsKey("skills") && jsonDictionary["skills"] != null)
            {
                skillList = new List<Skill>();
                var collection = (JsonCollection) jsonDictionary["skills"];
                collection.ForEach(dictionary =>
                {
                    skillList.Add(new Skill((JsonDictionary) dictionary));
                });
            }
            
            if (jsonDictionary.ContainsKey("card_quests") && jsonDictionary["card_quests"] != null)
            {
                cardQuestList = new List<CardQuest>();
                var collection = (JsonCollection) jsonDictionary["card_quests"];
                collection.ForEach(dictionary =>
                {
                    cardQuestList.Add(new CardQuest((JsonDictionary) dictionary));
                });
            }

            // eventGetardInfo is read from the key event_get_card_info.
            if (jsonDictionary.ContainsKey("event_get_card_info") && jsonDictionary["event_get_card_info"] != null)
            {
                var dictionary = (JsonDictionary) jsonDictionary["event_get_card_info"];
                eventGetardInfo = new EventGetardInfo(dictionary);
            }
            
            if (jsonDictionary.ContainsKey("event_message_info") && jsonDictionary["event_message_info"] != null)
            {
                var dictionary = (JsonDictionary) jsonDictionary["event_message_info"];
                eventMessageInfo = new EventMessageInfo(dictionary);
            }
            
            // card is built from the nested card object through the Card constructor, and is null
            // when that key is missing.
            if (jsonDictionary.ContainsKey("card") && jsonDictionary["card"] != null)
            {
                var dictionary = (JsonDictionary) jsonDictionary["card"];
                card = new Card(dictionary);
            }
        }

        /// <summary>
        /// openVoiceName and trustLevel are Int64 values that take 0 when absent, and description
        /// takes string.Empty.
        /// </summary>
        public class Voice
        {
            public Int64 openVoiceName;
            public string description;
            public Int64 trustLevel;
        
            public Voice(JsonDictionary jsonDictionary)
            {
                if (jsonDictionary == null)
                {
                    return;
                }
                
                openVoiceName = jsonDictionary.GetValue("open_voice_name", (Int64)0);
                description = jsonDictionary.GetValue("description", string.Empty);
                trustLevel = jsonDictionary.GetValue("trust_level", (Int64)0);
            }
        }
        
        public class CardQuest
        {
            public Int64 questId;
            public string questName;
            
            public CardQuest(JsonDictionary jsonDictionary)
            {
                if (jsonDictionary == null)
                {
                    return;
                }
                
                questId = jsonDictionary.GetValue("quest_id", (Int64)0);
                questName = jsonDictionary.GetValue("quest_name", string.Empty);
            }
        }
        
        /// <summary>
        /// eventId is read as a string, while itemId and cardId are Int64, each with its own typed
        /// default.
        /// </summary>
        public class EventMessageInfo
        {
            public string eventId;
            public Int64 itemId;
            public Int64 cardId;
            public string cardName;
            public string message;
            
            public EventMessageInfo(JsonDictionary jsonDictionary)
            {
                if (jsonDictionary == null)
                {
                    return;
                }
                
                eventId = jsonDictionary.GetValue("event_id", string.Empty);
                itemId = jsonDictionary.GetValue("item_id", (Int64)0);
                cardId = jsonDictionary.GetValue("card_id", (Int64)0);
                cardName = jsonDictionary.GetValue("card_name", string.Empty);
                message = jsonDictionary.GetValue("message", string.Empty);
            }
        }
        
        public class EventGetardInfo
        {
            public Int64 cardId;
            public string message;
            
            public EventGetardInfo(JsonDictionary jsonDictionary)
            {
                if (jsonDictionary == null)
                {
                    return;
                }
                
                cardId = jsonDictionary.GetValue("card_id", (Int64)0);
                message = jsonDictionary.GetValue("message", string.Empty);
            }
        }
    }
}
