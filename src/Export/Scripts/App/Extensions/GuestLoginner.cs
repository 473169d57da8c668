/*
 * Runs a guest login as a coroutine. When the general config reports SP, it creates a guest if
 * none exists. If there is still no guest, it shows error -1 and stops; without SP this step is
 * skipped. It then starts the game through Engine, or, while Engine.IsFirst is true, switches to
 * the view given at construction.
 */
using System.Collections;

namespace Quavibex
{
    public class GuestLoginner
    {
        public readonly ViewContext NextViewContext;
        public readonly string NextView;

        public GuestLoginner(string nextView)
        {
            NextView = nextView;
        }

        public GuestLoginner(ViewContext context)
        {
            NextViewContext = context;
        }

        public IEnumerator Login()
        {
            if (ConfigService.Instance.General.IsSP()){
                yield return Initialize();
            }else{
                yield return ChangeNextView();
            }
        }

        IEnumerator Initialize()
        {
            if (!GuestService.Instance.Exists)
                yield return GuestService.Instance.Create();

            if (!GuestService.Instance.Exists){
                ErrorService.Instance.ShowError(-1);
                yield break;
            }
            yield return ChangeNextView();
        }

        IEnumerator ChangeNextView(){
            if(!Engine.IsFirst){
                Engine.Instance.StartGame();
            }else{
                // Each constructor fills only one target, so a context that was given takes
                // precedence over the view name.
                if(NextViewContext != null){
                    ViewService.Instance.ChangeView(NextViewContext);
                }else{
                    ViewService.Instance.ChangeView(NextView);
                }
            }
            yield break;
        }
    }
}
