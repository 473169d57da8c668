/*
 * Extends a facility building with the pavilion's rooms, each with two beds that can hold a
 * resting card. setRooms reads the bed level cap and rebuilds the room list. Each Room turns
 * numbered keys (bed_1_..., card_seq_id_1, complete_at_1 and their _2 forms) into two Bed objects,
 * then derives its completion time and status from them. Recovery holds resource and time costs
 * that are zero by default, and the properties have private setters.
 */
using System;
using System.Collections.Generic;

namespace Quavibex.Models
{
    public class FacilityPavilion : FacilityBuilding
    {
        public int maxBedLevel { get; private set; }
        public List<Room> rooms { get; private set; }
        public Recovery recovery { get; private set; }

        public FacilityPavilion(JsonDictionary raw) : base(raw)
        {
        }

        public FacilityPavilion(FacilityBuilding building) : base(building)
        {
        }

        /// <summary>
        /// A null raw keeps the previous rooms and level; otherwise rooms is replaced by a new list
        /// in array order, empty when rooms is missing.
        /// </summary>
        public void setRooms(JsonDictionary raw)
        {
            if (raw == null)
            {
                return;
            }
            maxBedLevel = (int)raw.GetValue("max_bed_level", 0L);
            rooms = new List<Room>();
            var roomsObj = (JsonCollection)raw.GetObject("rooms");
            if (roomsObj != null)
            {
                roomsObj.ForEach((JsonObject i) =>
                {
                    var room = new Room(i.dictionary);
                    rooms.Add(room);
                });
            }
        }

        public class Room
        {
            public int roomNumber;
            public int bedsCount;
            public int restTime;
            public int roomStatus;
            public DateTime complete_at;
            public List<Bed> beds;

            public Room(JsonDictionary raw)
            {
                // Hands off to SetRoomData, so the same parsing can later refresh an existing
                // room.
                SetRoomData(raw);
            }

            public void SetRoomData(JsonDictionary raw)
            {

                // A null raw changes nothing and leaves earlier values in place.
                if (raw != null)
                {
                    roomNumber = (int)raw.GetValue("room_number", 0L);
                    bedsCount = (int)raw.GetValue("beds_count", 0L);
                    restTime = (int)raw.GetValue("rest_time", 0L);

                    // Exactly two beds are built, always numbered 1 and 2, whatever beds_count
                    // holds.
                    beds = new List<Bed>();

                    var bed1 = new Bed();
                    bed1.bedNumber = 1;
                    bed1.bedStatus = (int)raw.GetValue("bed_1_status", 0L);
                    bed1.bedLevel = (int)raw.GetValue("bed_1_level", 0L);
                    bed1.bedName = raw.GetValue("bed_1_name", string.Empty);
                    bed1.bedImageId = raw.GetValue("bed_1_image_id", "0");
                    bed1.cardSeqId = raw.GetValue("card_seq_id_1", "0");
                    bed1.needTime = (int)raw.GetValue("need_time_1", 0L);
                    // A missing timestamp becomes the current time, and a present one goes through
                    // DateTime.Parse, which throws FormatException on text it cannot read.
                    var completeAt1 = raw.GetValue("complete_at_1", (string)null);
                    if (completeAt1 == null)
                    {
                        bed1.completeAt = DateTime.Now;
                    }
                    else
                    {
                        bed1.completeAt = DateTime.Parse(completeAt1);
                    }
                    var card1 = raw.GetObject("card_1");
                    // card is null when card_1 is absent.
                    bed1.card = card1 != null ? new Card(card1.dictionary) : null;
                    beds.Add(bed1);

                    var bed2 = new Bed();
                    bed2.bedNumber = 2;
                    bed2.bedStatus = (int)raw.GetValue("bed_2_status", 0L);
                    bed2.bedLevel = (int)raw.GetValue("bed_2_level", 0L);
                    bed2.bedName = raw.GetValue("bed_2_name", string.Empty);
                    bed2.bedImageId = raw.GetValue("bed_2_image_id", "0");
                    bed2.cardSeqId = raw.GetValue("card_seq_id_2", "0");
                    bed2.needTime = (int)raw.GetValue("need_time_2", 0L);
                    var completeAt2 = raw.GetValue("complete_at_2", (string)null);
                    if (completeAt2 == null)
                    {
                        bed2.completeAt = DateTime.Now;
                    }
                    else
                    {
                        bed2.completeAt = DateTime.Parse(completeAt2);
                    }
                    var card2 = raw.GetObject("card_2");
                    bed2.card = card2 != null ? new Card(card2.dictionary) : null;
                    beds.Add(bed2);

                    // The room completes when its later bed does, and a tie keeps bed1; locked
                    // beds count in this comparison. For example, beds due at 10:00 and 10:30 give
                    // 10:30.
                    complete_at = bed2.completeAt > bed1.completeAt ? bed2.completeAt : bed1.completeAt;
                    bool isRecovery = false;
                    bool isCompletion = false;
                    // Locked beds are skipped. Any resting bed makes the room Recovery and stops
                    // the scan; otherwise any finished bed makes it Completion, and anything else
                    // leaves it Free. For example, with bed1 in Completion (2) and bed2 in
                    // Recovery (1), i=0 sets isCompletion, then i=1 sets isRecovery and breaks, so
                    // the result is RoomStatusRecovery. Two locked beds give Free.
                    for (int i = 0; i < beds.Count; i++)
                    {
                        if (beds[i] != null)
                        {
                            if (beds[i].bedStatus == FacilityBuilding.Constants.StatusBedLock)
                            {
                                continue;
                            }
                            if (beds[i].bedStatus == FacilityBuilding.Constants.StatusBedRecovery)
                            {
                                isRecovery = true;
                                break;
                            }
                            if (beds[i].bedStatus == FacilityBuilding.Constants.StatusBedCompletion)
                            {
                                isCompletion = true;
                            }
                        }
                    }
                    if (isRecovery)
                    {
                        roomStatus = FacilityBuilding.Constants.RoomStatusRecovery;
                    }
                    else if (isCompletion)
                    {
                        roomStatus = FacilityBuilding.Constants.RoomStatusCompletion;
                    }
                    else
                    {
                        roomStatus = FacilityBuilding.Constants.RoomStatusFree;
                    }

                }
            }
        }

        /// <summary>
        /// Plain holder that Room.SetRoomData fills field by field.
        /// </summary>
        public class Bed
        {
            public int bedNumber;
            public int bedStatus;
            public int bedLevel;
            public string bedName;
            public string bedImageId;
            public string cardSeqId;
            public int needTime;
            public DateTime completeAt;
            public Card card;
        }

        public class Recovery
        {
            public int needResource1;
            public int needResource2;
            public int needResource3;
            public int needResource4;
            public int needTime;

            /// <summary>
            /// Sets each cost to zero explicitly, the value a new int field already has.
            /// </summary>
            public Recovery()
            {
                needResource1 = 0;
                needResource2 = 0;
                needResource3 = 0;
                needResource4 = 0;
                needTime = 0;
            }

            public Recovery(JsonDictionary raw)
            {
                // A null raw leaves every cost at zero, the same as the parameterless constructor.
                if (raw != null)
                {
                    needResource1 = (int)raw.GetValue("need_resource_1", 0L);
                    needResource2 = (int)raw.GetValue("need_resource_2", 0L);
                    needResource3 = (int)raw.GetValue("need_resource_3", 0L);
                    needResource4 = (int)raw.GetValue("need_resource_4", 0L);
                    needTime = (int)raw.GetValue("need_time", 0L);
                }
            }
        }
    }
}
