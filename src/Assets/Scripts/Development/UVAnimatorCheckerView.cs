/*
 * Development screen that lists card ids by their first three characters and plays a chosen motion
 * of a chosen card on six UVAnimationTester objects at once, each with its own rarity, weapon
 * rarity and weaponCcMode. Card ids and their gender values gather in cardIds, from the JSON given
 * to SetCards and from the fixed entries added in Initialize. Initialize must run before any
 * button works, since it builds jobFilters and wires every listener. A card click fills the motion
 * buttons through SetMotionList, Play works out the frames shown before and after the motion, and
 * LateUpdate prints each tester's frame and sibling order every frame.
 */
using Quavibex.Battle;
using Quavibex.Models;
using Quavibex.Queries;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex.Development
{
    public class UVAnimatorCheckerView : ViewBase
    {
        [SerializeField]
        private Button cardIdButtonPrefab;

        [SerializeField]
        private GameObject cardIdButtonContainer;

        [SerializeField]
        private Button motionButtonPrefab;

        [SerializeField]
        private GameObject motionButtonContainer;

        [SerializeField]
        private Button jobFilter101;

        [SerializeField]
        private Button jobFilter102;

        [SerializeField]
        private Button jobFilter103;

        [SerializeField]
        private Button jobFilter104;

        [SerializeField]
        private Button jobFilter105;

        [SerializeField]
        private Button jobFilter106;
        [SerializeField]
        private Button jobFilter107;
        [SerializeField]
        private Button jobFilter108;

        /// <summary>
        /// The eight job filter buttons, built in Initialize; SetCardIdButton walks this list to
        /// re-enable all of them except the clicked one.
        /// </summary>
        private List<Button> jobFilters;

        /// <summary>
        /// When on, Play sets beforeFrames to zero and, for names ending in _in, _loop or _out,
        /// adds the frames of the other two parts of the set to afterFrames.
        /// </summary>
        [SerializeField]
        private Toggle notLoopToggle;

        /// <summary>
        /// The six testers get the same card, gender, motion and frame counts in Play and differ
        /// only in rarity, weaponRarity and weaponCcMode.
        /// </summary>
        [SerializeField]
        private UVAnimationTester tester1;

        [SerializeField]
        private UVAnimationTester tester2;

        [SerializeField]
        private UVAnimationTester tester3;

        [SerializeField]
        private UVAnimationTester tester4;

        [SerializeField]
        private UVAnimationTester tester5;

        [SerializeField]
        private UVAnimationTester tester6;

        /// <summary>
        /// Each debugLog text is rewritten in LateUpdate with the frame and sibling orders of the
        /// tester that has the same number.
        /// </summary>
        [SerializeField]
        private Text debugLog1;

        [SerializeField]
        private Text debugLog2;

        [SerializeField]
        private Text debugLog3;

        [SerializeField]
        private Text debugLog4;

        [SerializeField]
        private Text debugLog5;

        [SerializeField]
        private Text debugLog6;

        /// <summary>
        /// Parsed in Play as the first number of weaponProficiency; an entry that is not a number
        /// gives 101.
        /// </summary>
        [SerializeField]
        private InputField weaponNumber;

        /// <summary>
        /// Parsed in Play as the second number of weaponProficiency; an entry that is not a number
        /// gives 0.
        /// </summary>
        [SerializeField]
        private InputField weaponAttribute;

        /// <summary>
        /// Writes Time.timeScale directly, so it changes the speed of everything driven by scaled
        /// time, not only the testers.
        /// </summary>
        [SerializeField]
        private Slider timeSlider;

        [SerializeField]
        private Button stopButton;

        /// <summary>
        /// Card id typed for the load button; SetMotionList and Play parse it with long.Parse, so
        /// it must be digits only.
        /// </summary>
        [SerializeField]
        private Text inputField;

        /// <summary>
        /// Its zero-based index plus one becomes gender on load, so the first entry gives gender 1.
        /// </summary>
        [SerializeField]
        private Dropdown genderList;

        [SerializeField]
        private Button loadButton;

        /// <summary>
        /// Passed to MotionHelper in Play; nothing in this class changes it from 1.
        /// </summary>
        private int jobRank = 1;

        /// <summary>
        /// Gender of the current card; it is set before each SetMotionList call because that method
        /// filters job rows by it, and Play passes it to every tester.
        /// </summary>
        private int gender = 1;

        /// <summary>
        /// Rows whose cardId, jobId, jobRank and gender are all 0; rebuilt for each card and used
        /// for the idle lookup.
        /// </summary>
        private List<JobAnimation> commonMotionList;

        /// <summary>
        /// Job rows for the current job id and gender; reassigned only when the card has no rows of
        /// its own, so otherwise it keeps the rows of an earlier card.
        /// </summary>
        private List<JobAnimation> jobMotionList;

        /// <summary>
        /// Rows whose cardId equals the converted id of the current card.
        /// </summary>
        private List<JobAnimation> cardMotionList;

        /// <summary>
        /// Scale saved when the stop button pauses and restored on the next press.
        /// </summary>
        private float currentTimeScale;

        /// <summary>
        /// Empty until a card is chosen; motion buttons ignore clicks while it is null or empty.
        /// </summary>
        private string currentCardId;

        private JobAnimation currentMotionData;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // In the editor Initialize runs at once; elsewhere it is left to SetCards, which runs
            // it after adding the cards from its argument.
            if (Application.isEditor)
            {
                // エディタでのテストではWebGLからのAPI呼び出しができないのでローカルでカードIDを適当に設定
                Initialize();
            }
            else
            {
                SingletonComponent<DevelopmentService>.Instance.ExternalCall("GetCards");
            }

            yield break;
        }

        /// <summary>
        /// Maps a card id string to its gender value; SetCardIdButton shows the keys and copies the
        /// value into gender when a card is picked.
        /// </summary>
        private Dictionary<string, int> cardIds = new Dictionary<string, int>();

        public void SetCards(string raw)
        {
            var cards = Json.Deserialize(raw);
            if (!String.IsNullOrEmpty((string)cards))
            {
                foreach (var card in cards.dictionary)
                {
                    // Keys go in before Initialize runs, and SetUnimplementedCard skips keys
                    // already present, so the gender given here wins over a fixed entry with the
                    // same id.
                    cardIds.Add(card.Key, (int)card.Value);
                }
            }
            Initialize();
        }

        /// <summary>
        /// Adds only when the id is missing, so a second call, or a call after SetCards supplied
        /// the id, keeps the first value.
        /// </summary>
        private void SetUnimplementedCard(string cardId, int gender)
        {
            if (!cardIds.ContainsKey(cardId))
            {
                cardIds.Add(cardId, gender);
            }
        }

        private void Initialize()
        {
            // Fixed ids added on every run of Initialize, whether it came from the editor path or
            // from SetCards.
            SetUnimplementedCard("10524002", 1);
            SetUnimplementedCard("10834001", 1);
            SetUnimplementedCard("10223002", 1);
            SetUnimplementedCard("10523003", 2);
            SetUnimplementedCard("10123003", 2);
            SetUnimplementedCard("10424001", 1);
            SetUnimplementedCard("10533002", 1);
            SetUnimplementedCard("10333003", 2);
            SetUnimplementedCard("10725002", 2);
            SetUnimplementedCard("10833003", 2);
            SetUnimplementedCard("10424002", 1);
            SetUnimplementedCard("10423003", 2);
            SetUnimplementedCard("10624002", 1);
            SetUnimplementedCard("10125002", 1);
            SetUnimplementedCard("10134002", 1);
            SetUnimplementedCard("10723003", 2);
            SetUnimplementedCard("10533003", 1);

            // These ids carry gender 0, which SetCardIdButton copies into gender when one is
            // clicked.
            SetUnimplementedCard("50300000", 0);
            SetUnimplementedCard("50300001", 0);
            SetUnimplementedCard("50300002", 0);
            SetUnimplementedCard("50300003", 0);
            SetUnimplementedCard("50300004", 0);
            SetUnimplementedCard("50300005", 0);
            SetUnimplementedCard("50300006", 0);
            SetUnimplementedCard("50300007", 0);

            // Built here, not at declaration, because the serialized buttons are assigned only
            // when the object is deserialized; SetCardIdButton below needs this list to exist.
            this.jobFilters = new List<Button>
            {
                this.jobFilter101,
                this.jobFilter102,
                this.jobFilter103,
                this.jobFilter104,
                this.jobFilter105,
                this.jobFilter106,
                this.jobFilter107,
                this.jobFilter108,
            };

            this.SubscribeStream();

            // Shows the cards whose ids start with "503" and marks jobFilter101 as the current
            // filter, since it is the button passed in and so the one disabled.
            this.SetCardIdButton(jobFilter101, "503");

            this.timeSlider.onValueChanged.AddListener((value) =>
            {
                // A slider value of 0 pauses time, which the stop button then treats as paused.
                Time.timeScale = value;
            });

            this.stopButton.OnClickAsObservable().Subscribe(_ =>
            {
                // Toggles pause: at zero it restores the saved scale, otherwise it saves the scale
                // and sets zero. Example: at 0.5 a press stores 0.5 and stops time, and the next
                // press restores 0.5.
                if (Time.timeScale == 0)
                {
                    Time.timeScale = this.currentTimeScale;
                }
                else
                {
                    this.currentTimeScale = Time.timeScale;
                    Time.timeScale = 0.0f;
                }

            });
        }

        private void SubscribeStream()
        {
            // 101
            jobFilter101.OnClickAsObservable().Subscribe(_ =>
            {
                this.SetCardIdButton(jobFilter101, "101");
            });

            // 102
            jobFilter102.OnClickAsObservable().Subscribe(_ =>
            {
                this.SetCardIdButton(jobFilter102, "102");
            });

            // 103
            jobFilter103.OnClickAsObservable().Subscribe(_ =>
            {
                this.SetCardIdButton(jobFilter103, "103");
            });

            // 104
            jobFilter104.OnClickAsObservable().Subscribe(_ =>
            {
                this.SetCardIdButton(jobFilter104, "104");
            });

            // 105
            jobFilter105.OnClickAsObservable().Subscribe(_ =>
            {
                this.SetCardIdButton(jobFilter105, "105");
            });

            // 106
            jobFilter106.OnClickAsObservable().Subscribe(_ =>
            {
                this.SetCardIdButton(jobFilter106, "106");
            });

            // 107
            jobFilter107.OnClickAsObservable().Subscribe(_ =>
            {
                this.SetCardIdButton(jobFilter107, "107");
            });

            // 108
            jobFilter108.OnClickAsObservable().Subscribe(_ =>
            {
                this.SetCardIdButton(jobFilter108, "108");
            });

            // 読み込みボタン
            this.loadButton.OnClickAsObservable().Subscribe(_ =>
            {
                // The typed text becomes the card id and the dropdown sets gender before
                // SetMotionList, which reads gender for the job rows.
                this.currentCardId = this.inputField.text;
                this.gender = genderList.value + 1;
                this.SetMotionList(currentCardId);
                
                // Every load starts from the common idle row of the list SetMotionList just
                // rebuilt.
                this.currentMotionData = commonMotionList.Find(j => j.animationName == "idle");
                
                this.Play(this.currentCardId, this.currentMotionData);
            });
        }

        private void SetCardIdButton(Button button, string jobId)
        {
            // Re-enables every filter, then disables the one passed in so it reads as the current
            // choice.
            this.jobFilters.ForEach(i => { i.interactable = true; });
            button.interactable = false;

            foreach (Transform child in this.cardIdButtonContainer.transform)
            {
                // Unity defers Destroy to the end of the frame, so the old buttons remain beside
                // the new ones until then.
                GameObject.Destroy(child.gameObject);
            }

            foreach (var card in this.cardIds)
            {
                // Matches on the first three characters, e.g. "10524002" is listed under "105".
                if (card.Key.Substring(0, 3) == jobId)
                {
                    Button cardIdButton = GameObject.Instantiate(this.cardIdButtonPrefab);
                    cardIdButton.transform.SetParent(this.cardIdButtonContainer.transform);
                    cardIdButton.transform.localPosition = Vector3.zero;
                    cardIdButton.transform.localScale = Vector3.one;

                    // The label is the Text on the first child, so the prefab must have one there.
                    cardIdButton.transform.GetChild(0).GetComponent<Text>().text = card.Key;

                    // Copied into locals so each button's handler keeps its own card id and
                    // gender.
                    var id = card.Key;
                    var gender = card.Value;
                    cardIdButton.OnClickAsObservable().Subscribe(_ =>
                    {
                        this.currentCardId = id;
                        this.gender = gender;
                        this.SetMotionList(id);

                        // A card click always starts on the common idle row.
                        this.currentMotionData = commonMotionList.Find(j => j.animationName == "idle");
                        this.Play(this.currentCardId, this.currentMotionData);
                    });
                }
            }
        }

        private void SetMotionList(string cardId)
        {
            // The typed id goes through CardHelper.ConvertGeneration1Image3dMotion, and the job id
            // is the first three digits of the result, the same steps GetValidJobId takes.
            long cardId_l = CardHelper.ConvertGeneration1Image3dMotion(long.Parse(cardId));
            long jobId_l = long.Parse(cardId_l.ToString().Substring(0, 3));

            // 子ボタンを全て削除
            foreach (Transform child in this.motionButtonContainer.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            // 共通アニメーションの取得
            this.commonMotionList = SingletonComponent<MasterService>.Instance.Get<JobAnimations>().rows.FindAll(i => i.cardId == 0 && i.jobId == 0 && i.jobRank == 0 && i.gender == 0);

            this.commonMotionList.ForEach(i =>
            {
                Button motionButton = GameObject.Instantiate(this.motionButtonPrefab);
                motionButton.transform.SetParent(this.motionButtonContainer.transform);
                motionButton.transform.localPosition = Vector3.zero;
                motionButton.transform.localScale = Vector3.one;

                motionButton.transform.GetChild(0).GetComponent<Text>().text = i.animationName;
                // The handler looks the row up by animationName at click time, so it plays the
                // first row with that name in the list as it stands then.
                motionButton.OnClickAsObservable().Where(_ => !String.IsNullOrEmpty(this.currentCardId)).Subscribe(_ =>
                {
                    this.currentMotionData = commonMotionList.Find(j => j.animationName == i.animationName);
                    this.Play(this.currentCardId, this.currentMotionData);
                });
            });
            
            // カードごとのアニメーションの取得
            this.cardMotionList = SingletonComponent<MasterService>.Instance.Get<JobAnimations>().rows.FindAll(i => i.cardId == cardId_l);

            this.cardMotionList.ForEach(i =>
            {
                Button motionButton = GameObject.Instantiate(this.motionButtonPrefab);
                motionButton.transform.SetParent(this.motionButtonContainer.transform);
                motionButton.transform.localPosition = Vector3.zero;
                motionButton.transform.localScale = Vector3.one;

                motionButton.transform.GetChild(0).GetComponent<Text>().text = i.animationName;
                motionButton.OnClickAsObservable().Where(_ => !String.IsNullOrEmpty(this.currentCardId)).Subscribe(_ =>
                {
                    this.currentMotionData = cardMotionList.Find(j => j.animationName == i.animationName);
                    this.Play(this.currentCardId, this.currentMotionData);
                });
            });

            // カードごとのアニメーションが登録されていない場合はジョブのアニメーションを取得する
            if (0 < cardMotionList.Count)
            {
                return;
            }

            // ジョブごとのアニメーションの取得
            this.jobMotionList = SingletonComponent<MasterService>.Instance.Get<JobAnimations>().rows.FindAll(i => i.cardId == 0 && i.jobId == jobId_l && i.gender == gender);

            this.jobMotionList.ForEach(i =>
            {
                Button motionButton = GameObject.Instantiate(this.motionButtonPrefab);
                motionButton.transform.SetParent(this.motionButtonContainer.transform);
                motionButton.transform.localPosition = Vector3.zero;
                motionButton.transform.localScale = Vector3.one;

                motionButton.transform.GetChild(0).GetComponent<Text>().text = i.animationName;
                motionButton.OnClickAsObservable().Where(_ => !String.IsNullOrEmpty(this.currentCardId)).Subscribe(_ =>
                {
                    this.currentMotionData = jobMotionList.Find(j => j.animationName == i.animationName);
                    this.Play(this.currentCardId, this.currentMotionData);
                });
            });
        }

        /// <summary>
        /// Plays one motion on all six testers after working out the frames that come before and
        /// after it. Example with frames in=10, loop=30, out=12 and the toggle off: a name ending
        /// in _loop gives beforeFrames 10 and afterFrames 30; one ending in _out gives 40 and 12.
        /// With the toggle on, the _loop name gives beforeFrames 0 and afterFrames 30+10+12=52.
        /// </summary>
        private void Play(string cardId, JobAnimation motionData = null)
        {
            // モーションが指定されていない場合はスタンバイ設定する
            motionData = motionData ?? commonMotionList.Find(i => i.animationName == "idle");

            long cardId_l = long.Parse(cardId);
            // GetValidJobId converts the id the same way SetMotionList does before taking three
            // digits.
            long jobId_l = long.Parse(GetValidJobId(cardId));
            // 武器番号
            long weaponAttribute;
            // The weaponNumber field gives the first number, defaulting to 101; the
            // weaponAttribute field gives the second, which TryParse leaves at 0 when parsing
            // fails.
            if (!long.TryParse(this.weaponNumber.text, out weaponAttribute))
            {
                weaponAttribute = 101;
            }
            // 武器属性
            long weaponType = 0;
            long.TryParse(this.weaponAttribute.text, out weaponType);

            // Empty fields yield "w101_0"; entries 3 and 2 yield "w3_2".
            string weaponProficiency = $"w{weaponAttribute}_{weaponType}"; // w{武器番号}_{武器属性}となっている。

            int beforeFrames = 0;
            int afterFrames = motionData.frames;
            // With the toggle off, beforeFrames holds the parts that normally come first: idle
            // before idle_action, _in before _loop, and _in plus _loop before _out.
            if (motionData.animationName == "idle_action")
            {
                var idleMotionData = MotionHelper.GetMotionData(cardId_l, jobId_l, jobRank, gender, "idle");
                beforeFrames += idleMotionData.frames;
            }
            else if (motionData.animationName.EndsWith("_loop"))
            {
                var inMotionData = MotionHelper.GetMotionData(cardId_l, jobId_l, jobRank, gender, motionData.animationName.Replace("_loop", string.Empty) + "_in");
                beforeFrames += inMotionData.frames;
            }
            else if (motionData.animationName.EndsWith("_out"))
            {
                var inMotionData = MotionHelper.GetMotionData(cardId_l, jobId_l, jobRank, gender, motionData.animationName.Replace("_out", string.Empty) + "_in");
                var loopMotionData = MotionHelper.GetMotionData(cardId_l, jobId_l, jobRank, gender, motionData.animationName.Replace("_out", string.Empty) + "_loop");
                beforeFrames += inMotionData.frames + loopMotionData.frames;
            }

            // With the toggle on, these three blocks put the other two parts of the set into
            // afterFrames and clear beforeFrames.
            if (motionData.animationName.EndsWith("_in") && this.notLoopToggle.isOn)
            {
                var loopMotionData = MotionHelper.GetMotionData(cardId_l, jobId_l, jobRank, gender, motionData.animationName.Replace("_in", string.Empty) + "_loop");
                var outMotionData = MotionHelper.GetMotionData(cardId_l, jobId_l, jobRank, gender, motionData.animationName.Replace("_in", string.Empty) + "_out");
                afterFrames += loopMotionData.frames + outMotionData.frames;
                beforeFrames = 0;
            }
            if (motionData.animationName.EndsWith("_loop") && this.notLoopToggle.isOn)
            {
                var inMotionData = MotionHelper.GetMotionData(cardId_l, jobId_l, jobRank, gender, motionData.animationName.Replace("_loop", string.Empty) + "_in");
                var outMotionData = MotionHelper.GetMotionData(cardId_l, jobId_l, jobRank, gender, motionData.animationName.Replace("_loop", string.Empty) + "_out");
                afterFrames += inMotionData.frames + outMotionData.frames;
                beforeFrames = 0;
            }
            if (motionData.animationName.EndsWith("_out") && this.notLoopToggle.isOn)
            {
                var inMotionData = MotionHelper.GetMotionData(cardId_l, jobId_l, jobRank, gender, motionData.animationName.Replace("_out", string.Empty) + "_in");
                var loopMotionData = MotionHelper.GetMotionData(cardId_l, jobId_l, jobRank, gender, motionData.animationName.Replace("_out", string.Empty) + "_loop");
                afterFrames += inMotionData.frames + loopMotionData.frames;
                beforeFrames = 0;
            }

            // Also clears frames added above for names the three blocks don't match, such as the
            // idle frames counted for idle_action.
            beforeFrames = this.notLoopToggle.isOn ? 0 : beforeFrames;

            // The six calls use rarity and weaponRarity pairs (1,1), (2,2) and (2,3), each once
            // with weaponCcMode 1 and once with 0.
            this.tester1.DebugPlay(
                cardId: cardId_l,
                rarity: 1,
                weaponRarity: 1,
                gender: gender,
                weaponProficiency: weaponProficiency,
                weaponCcMode: 1,
                animationName: motionData.animationName,
                beforeFrames: beforeFrames,
                afterFrames: afterFrames);

            this.tester2.DebugPlay(
                cardId: cardId_l,
                rarity: 1,
                weaponRarity: 1,
                gender: gender,
                weaponProficiency: weaponProficiency,
                weaponCcMode: 0,
                animationName: motionData.animationName,
                beforeFrames: beforeFrames,
                afterFrames: afterFrames);

            this.tester3.DebugPlay(
                cardId: cardId_l,
                rarity: 2,
                weaponRarity: 2,
                gender: gender,
                weaponProficiency: weaponProficiency,
                weaponCcMode: 1,
                animationName: motionData.animationName,
                beforeFrames: beforeFrames,
                afterFrames: afterFrames);

            this.tester4.DebugPlay(
                cardId: cardId_l,
                rarity: 2,
                weaponRarity: 2,
                gender: gender,
                weaponProficiency: weaponProficiency,
                weaponCcMode: 0,
                animationName: motionData.animationName,
                beforeFrames: beforeFrames,
                afterFrames: afterFrames);

            this.tester5.DebugPlay(
                cardId: cardId_l,
                rarity: 2,
                weaponRarity: 3,
                gender: gender,
                weaponProficiency: weaponProficiency,
                weaponCcMode: 1,
                animationName: motionData.animationName,
                beforeFrames: beforeFrames,
                afterFrames: afterFrames);

            this.tester6.DebugPlay(
                cardId: cardId_l,
                rarity: 2,
                weaponRarity: 3,
                gender: gender,
                weaponProficiency: weaponProficiency,
                weaponCcMode: 0,
                animationName: motionData.animationName,
                beforeFrames: beforeFrames,
                afterFrames: afterFrames);
        }

        /// <summary>
        /// Rebuilds each debug text every frame: a first line with the tester's current frame
        /// counted from 1, then the Order of every UVAnimator among the children of the tester's
        /// parent. Example: currentFrame 4.7 floors to 4 and prints 005, padded to three digits and
        /// right-aligned in eight columns.
        /// </summary>
        private void LateUpdate()
        {
            var output = new StringBuilder();
            output.Append(string.Format("{0}: {1, 8:D3}\n", "current", 1 + Mathf.FloorToInt(this.tester1.UVAnimator.currentFrame)));
            // Children without a UVAnimator are skipped; the tester's own object is listed when it
            // has one.
            foreach (Transform child in this.tester1.transform.parent.transform)
            {
                var uvAnimator = child.gameObject.GetComponent<UVAnimator>();
                if (uvAnimator != null)
                {
                    output.AppendFormat("{0}: {1, 8:D3}\n", uvAnimator.name, uvAnimator.Order);
                }
            }
            this.debugLog1.text = output.ToString();

            // The same steps repeat for tester2 to tester6, each written into its matching
            // debugLog.
            output = new StringBuilder();
            output.Append(string.Format("{0}: {1, 8:D3}\n", "current", 1 + Mathf.FloorToInt(this.tester2.UVAnimator.currentFrame)));
            foreach (Transform child in this.tester2.transform.parent.transform)
            {
                var uvAnimator = child.gameObject.GetComponent<UVAnimator>();
                if (uvAnimator != null)
                {
                    output.AppendFormat("{0}: {1, 8:D3}\n", uvAnimator.name, uvAnimator.Order);
                }
            }
            this.debugLog2.text = output.ToString();

            output = new StringBuilder();
            output.Append(string.Format("{0}: {1, 8:D3}\n", "current", 1 + Mathf.FloorToInt(this.tester3.UVAnimator.currentFrame)));
            foreach (Transform child in this.tester3.transform.parent.transform)
            {
                var uvAnimator = child.gameObject.GetComponent<UVAnimator>();
                if (uvAnimator != null)
                {
                    output.AppendFormat("{0}: {1, 8:D3}\n", uvAnimator.name, uvAnimator.Order);
                }
            }
            this.debugLog3.text = output.ToString();

            output = new StringBuilder();
            output.Append(string.Format("{0}: {1, 8:D3}\n", "current", 1 + Mathf.FloorToInt(this.tester4.UVAnimator.currentFrame)));
            foreach (Transform child in this.tester4.transform.parent.transform)
            {
                var uvAnimator = child.gameObject.GetComponent<UVAnimator>();
                if (uvAnimator != null)
                {
                    output.AppendFormat("{0}: {1, 8:D3}\n", uvAnimator.name, uvAnimator.Order);
                }
            }
            this.debugLog4.text = output.ToString();

            output = new StringBuilder();
            output.Append(string.Format("{0}: {1, 8:D3}\n", "current", 1 + Mathf.FloorToInt(this.tester5.UVAnimator.currentFrame)));
            foreach (Transform child in this.tester5.transform.parent.transform)
            {
                var uvAnimator = child.gameObject.GetComponent<UVAnimator>();
                if (uvAnimator != null)
                {
                    output.AppendFormat("{0}: {1, 8:D3}\n", uvAnimator.name, uvAnimator.Order);
                }
            }
            this.debugLog5.text = output.ToString();

            output = new StringBuilder();
            output.Append(string.Format("{0}: {1, 8:D3}\n", "current", 1 + Mathf.FloorToInt(this.tester6.UVAnimator.currentFrame)));
            foreach (Transform child in this.tester6.transform.parent.transform)
            {
                var uvAnimator = child.gameObject.GetComponent<UVAnimator>();
                if (uvAnimator != null)
                {
                    output.AppendFormat("{0}: {1, 8:D3}\n", uvAnimator.name, uvAnimator.Order);
                }
            }
            this.debugLog6.text = output.ToString();
        }

        /// <summary>
        /// カードIDからジョブIDを取得
        /// </summary>
        /// <param name="cardId">カードID</param>
        /// <returns>ジョブID</returns>
        private static string GetValidJobId(string cardId)
        {
            // Parses with long.Parse first, so an id that is not a number throws FormatException.
            return GetValidJobId(long.Parse(cardId));
        }

        /// <summary>
        /// カードIDからジョブIDを取得
        /// </summary>
        /// <param name="cardId">カードID</param>
        /// <returns>ジョブID</returns>
        private static string GetValidJobId(long cardId)
        {
            // Converts with CardHelper.ConvertGeneration1Image3dMotion and returns the first three
            // digits of the result as text.
            var newCardId = CardHelper.ConvertGeneration1Image3dMotion(cardId);
            return newCardId.ToString().Substring(0, 3);
        }
    }
}
