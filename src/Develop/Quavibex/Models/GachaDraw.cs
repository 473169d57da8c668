/*
 * Parses a gacha draw result from a JsonDictionary: the list of cards, the need_magic amount and
 * an optional Messages block that holds up to three MessageInfo entries. Each constructor returns
 * on a null dictionary and leaves its fields at their C# defaults. Each nested object or list is
 * built only when its key exists with a non-null value; otherwise that field stays null.
 */
using System;
using System.Collections.Generic;

namespace Quavibex.Models
{
    public class GachaDraw
    {
        public List<Card> cards;
        public Int64 needMagic;
        public Messages messages;
        
        public GachaDraw(JsonDictionary jsonDictionary)
        {
            if (jsonDictionary == null)
            {
                return;
            }
            // cards is null when the key is absent, and an empty list when the collection has no
            // entries, so the two cases stay distinct. Each element is cast to JsonDictionary, and
            // any other element type makes the cast throw InvalidCastException.
            if (jsonDictionary.ContainsKey("cards") && jsonDictionary["cards"] != null)
            {
                cards = new List<Card>();
                var collection = (JsonCollection) jsonDictionary["cards"];
                collection.ForEach(dictionary =>
                {
                    cards.Add(new Card((JsonDictionary) dictionary));
                });
            }
            needMagic = jsonDictionary.GetValue("need_magic", (Int64)0);
            if (jsonDictionary.ContainsKey("messages") && jsonDictionary["messages"] != null)
            {
                var messagesDictionary = (JsonDictionary) jsonDictionary["messages"];
                messages = new Messages(messagesDictionary);
            }
        }
        
        /// <summary>
        /// message1, message2 and bornMessage are read independently, so any of them can be null
        /// while the others are set.
        /// </summary>
        public class Messages
        {
            public Int64 messageType;
            public string conversationId;
            public MessageInfo message1;
            public MessageInfo message2;
            public MessageInfo bornMessage;
        
            public Messages(JsonDictionary jsonDictionary)
            {
                if (jsonDictionary == null)
                {
                    return;
                }
                
                messageType = jsonDictionary.GetValue("message_type", (Int64)0);
                conversationId = jsonDictionary.GetValue("conversation_id", string.Empty);
                if (jsonDictionary.ContainsKey("message_1") && jsonDictionary["message_1"] != null)
                {
                    var dictionary = (JsonDictionary) jsonDictionary["message_1"];
                    message1 = new MessageInfo(dictionary);
                }
                
                if (jsonDictionary.ContainsKey("message_2") && jsonDictionary["message_2"] != null)
                {
                    var dictionary = (JsonDictionary) jsonDictionary["message_2"];
                    message2 = new MessageInfo(dictionary);
                }

                if (jsonDictionary.ContainsKey("born_message") && jsonDictionary["born_message"] != null)
                {
                    var dictionary = (JsonDictionary) jsonDictionary["born_message"];
                    bornMessage = new MessageInfo(dictionary);
                }
            }

            public class MessageInfo
            {
                public Int64 cardId;
                public string cardName;
                public string message;
                public Int64 openVoiceName;
                
                /// <summary>
                /// The Int64 ids take 0 and the texts take string.Empty as their GetValue defaults.
                /// </summary>
                public MessageInfo(JsonDictionary jsonDictionary)
                {
                    if (jsonDictionary == null)
                    {
                        return;
                    }
                    
                    cardId = jsonDictionary.GetValue("card_id", (Int64)0);
                    cardName = jsonDictionary.GetValue("card_name", string.Empty);
                    message = jsonDictionary.GetValue("message", string.Empty);
                    openVoiceName = jsonDictionary.GetValue("open_voice_name", (Int64)0);
                }
            }
        }
    }
}
