/*
 * One story entry in the festival story list. It shows the quest name as vertical text, and a
 * click opens CollectionTalkView in festival collection mode with this quest id plus the parts,
 * part id and stories of the selection context.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class FestivalStoryIcon : MonoBehaviour
	{
		private Button button;
		public Button Button {get{return button == null ? button = GetComponent<Button>(): button;}}

		[SerializeField] VerticalText vText;

		public void Initialize(FestivalQuestSelectStoryView.Context context, string questId, string questName)
		{
			vText.SetInputText(questName);

			Button.OnClickAsObservable().Subscribe(_=>{
				SingletonComponent<ViewService>.Instance.ChangeView(new Quavibex.Development.CollectionTalkView.Context{
					parts = context.parts,
					questId = questId,
					partId = context.partId,
					type = Quavibex.Development.CollectionTalkView.CollectionType.ScenarioCollectionFestival,
					stories = context.stories
				});
			});
		}
	}
}
