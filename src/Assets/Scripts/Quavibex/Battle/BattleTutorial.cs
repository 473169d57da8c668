/*
 * Drives a battle tutorial in three fixed stages. Initialize spawns a ModalTutorial from a prefab
 * under the ModalService object. Each Next call converts the next stage's list of command tables
 * to JSON and loads it into that instance. Progress lives in currentTutorial, which Next advances
 * after loading, so stages play in order 0, 1, 2. Checkpoint calls from the battle are forwarded
 * to the modal, the modal's end event is re-raised as EndTutorialEvent, and OnDestroy unhooks and
 * destroys the spawned modal.
 */
using System;
using System.Collections;
using Quavibex.Tutorial;
using UnityEngine;
namespace Quavibex.Battle
{
	public class BattleTutorial : MonoBehaviour
	{
		/// <summary>
		/// Builds a fresh jagged array on every read, so each access allocates all the tables
		/// again; Next reads it once per call. Each inner array is one stage, and every stage ends
		/// with a "delete" command. All values are strings, including numbers such as "2000" or
		/// "1.2", so whatever consumes them must parse them.
		/// </summary>
		private static Hashtable[][] BaseCommands
		{
			get
			{
				Hashtable[][] v_ret = new Hashtable[3][];
				
				
				v_ret[0] = new Hashtable[]{
					new Hashtable(){
						{"command_type","talk"},
						{"x","0"},
						{"y","0"},
						{"face_name","special1"},
						{"text","さぁ、戦闘が始まりましたね！"}
					},
					new Hashtable(){
						{"command_type","click"},
					},
					new Hashtable(){
						{"command_type","talk"},
						{"x","0"},
						{"y","0"},
						{"face_name","normal"},
						{"text","この「一血卍傑」での戦闘は自動で進行します"}
					},
					new Hashtable(){
						{"command_type","click"},
					},
					new Hashtable(){
						{"command_type","talk"},
						{"x","0"},
						{"y","0"},
						{"face_name","joy"},
						{"text","彼らの奮闘に期待しましょう"}
					},
					new Hashtable(){
						{"command_type","click"},
					},
					new Hashtable(){
						{"command_type","delete"},
					}
				};
				// The second stage is the longest, with 17 commands. Its "click" entries carry an
				// x, y, width and height rectangle, unlike the bare clicks of stages 0 and 2. Each
				// "arrow" entry without coordinates comes after a positioned one.
				v_ret[1] = new Hashtable[]{
					new Hashtable(){
						{"command_type","talk"},
						{"x","0"},
						{"y","0"},
						{"face_name","sorrow"},
						{"text","テッソ殿がやられてしまいましたね…\nシュテン殿も容赦がない…"}
					},
					new Hashtable(){
						{"command_type","click"},
					},
					new Hashtable(){
						{"command_type","talk"},
						{"x","0"},
						{"y","0"},
						{"face_name","sorrow"},
						{"text","こんな時は「秘術」を使いましょう！"}
					},
					new Hashtable(){
						{"command_type","click"},
					},
					new Hashtable(){
						{"command_type","arrow"},
						{"angle","0"},
						{"x","436"},
						{"y","-122"},
					},
					new Hashtable(){
						{"command_type","talk"},
						{"x","0"},
						{"y","0"},
						{"face_name","sorrow"},
						{"text","秘術力が溜まっておりますのでここを押して下さい！"}
					},
					new Hashtable(){
						{"command_type","circle"},
						{"x","955"},
						{"y","60"},
						{"x_scale","1.2"},
						{"y_scale","1.2"},
					},
					new Hashtable(){
						{"command_type","click"},
						{"x","900"},
						{"y","450"},
						{"width","100"},
						{"height","100"}
					},
					new Hashtable(){
						{"command_type","arrow"},
					},
					new Hashtable(){
						{"command_type","delete"},
					},
					new Hashtable(){
						{"command_type","wait"},
						{"time","2000"},
					},
					new Hashtable(){
						{"command_type","arrow"},
						{"angle","0"},
						{"x","171"},
						{"y","216"},
					},
					new Hashtable(){
						{"command_type","talk"},
						{"x","163"},
						{"y","-175"},
						{"face_name","sorrow"},
						{"text","クウヤ殿の秘術を選択して下さい！"}
					},
					new Hashtable(){
						{"command_type","circle"},
						{"x","687"},
						{"y","330"},
						{"x_scale","2"},
						{"y_scale","3"}
					},
					new Hashtable(){
						{"command_type","click"},
						{"x","600"},
						{"y","100"},
						{"width","180"},
						{"height","300"}
					},
					new Hashtable(){
						{"command_type","arrow"}
					},
					new Hashtable(){
						{"command_type","delete"}
					}
				};
				v_ret[2] = new Hashtable[]{
					new Hashtable(){
						{"command_type","talk"},
						{"x","0"},
						{"y","0"},
						{"face_name","sorrow"},
						{"text","これで形勢逆転です！\n秘術には秘術力が必要になります"}
					},
					new Hashtable(){
						{"command_type","click"},
					},
					new Hashtable(){
						{"command_type","talk"},
						{"x","0"},
						{"y","0"},
						{"face_name","sorrow"},
						{"text","秘術力は戦闘の攻防で自然に溜まっていきますよ。\n色々な秘術があるので後で確認してみて下さいね"}
					},
					new Hashtable(){
						{"command_type","click"},
					},
					new Hashtable(){
						{"command_type","talk"},
						{"x","0"},
						{"y","0"},
						{"face_name","sorrow"},
						{"text","さあ！あの酔っ払いにトドメをッ!!"}
					},
					new Hashtable(){
						{"command_type","click"},
					},
					new Hashtable(){
						{"command_type","talk"},
						{"x","0"},
						{"y","0"},
						{"face_name","sorrow"},
						{"text","…ではなく、シュテン殿を懲らしめてやって下さい!!"}
					},
					new Hashtable(){
						{"command_type","click"},
					},
					new Hashtable(){
						{"command_type","delete"},
					}
				};
				
				return v_ret;
			}
		}
		
		/// <summary>
		/// Immutable holder: all three fields are readonly and set only in the constructor, which
		/// defaults to an empty message and FacePattern.Normal.
		/// </summary>
		public class TutorialCommand
		{
			public readonly CommandType CommandType;
			public readonly FacePattern Pattern;
			public readonly string Message;
			
			public TutorialCommand(CommandType type, string message = "", FacePattern pattern = FacePattern.Normal)
			{
				this.CommandType = type;
				this.Message = message;
				this.Pattern = pattern;
			}
		}
		
		[SerializeField] private ModalTutorial tutorialPrefab;
		
		public event Action EndTutorialEvent;
		
		private ModalTutorial tutorial;
		
		/// <summary>
		/// Must run before Next, which uses tutorial without a null check.
		/// </summary>
		public void Initialize()
		{
			tutorial = Instantiate(tutorialPrefab);
			// Passing worldPositionStays false keeps the prefab's local layout under the
			// ModalService object. Because the modal is not a child of this component, it outlives
			// this object unless OnDestroy removes it.
			tutorial.transform.SetParent(SingletonComponent<ModalService>.Instance.transform, false);
			tutorial.EndEvent += OnEndTutorial;
		}
		
		private int currentTutorial = 0;
		public void Next()
		{
			// Starts from parsed empty JSON containers, converts each Hashtable with ToJson, and
			// passes the result as {"commands": [...]}.
			var commands = (JsonCollection)Json.Deserialize("[]");
			Array.ForEach(BaseCommands[currentTutorial], i => commands.AddObject(i.ToJson()));
			JsonObject param = Json.Deserialize("{}");
			param.dictionary.AddObject("commands", commands);
			tutorial.LoadTutorial(param);
			// Incremented after loading, so only the first three calls are valid; a fourth indexes
			// past BaseCommands and throws IndexOutOfRangeException.
			currentTutorial ++;
		}
		
		public void OnCheckPoint()
		{
			// The null check makes this a no-op before Initialize and after OnDestroy.
			if(tutorial != null)
			{
				tutorial.OnCheckPoint();
			}
		}
		
		private void OnDestroy()
		{
			// The modal lives under ModalService, so it must be destroyed here explicitly.
			// Clearing the field afterwards turns later OnCheckPoint calls into no-ops.
			if(tutorial != null)
			{
				tutorial.EndEvent -= OnEndTutorial;
				Destroy(tutorial.gameObject);
				tutorial = null;
			}
		}
		
		private void OnEndTutorial()
		{
			EndTutorialEvent();
		}
		
		public enum CommandType
		{
			None,
			Small,
			Large
		}
	}
}
