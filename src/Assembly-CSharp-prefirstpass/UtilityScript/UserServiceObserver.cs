/*
 * Ties a listener on the shared UserService's update delegate to the lifetime of this component.
 * SetListener stores the delegate and adds it to the service, and OnDestroy removes it again.
 */
using UnityEngine;

namespace Quavibex
{
    public sealed class UserServiceObserver : MonoBehaviour
    {
        private UserService.OnUpdateUserDelegate onUpdateUserDelegate;

        public void OnDestroy()
        {
            RemoveListener();
        }

        public void SetListener(UserService.OnUpdateUserDelegate onUpdateUserDelegate)
        {
            // Only the delegate stored last is removed later, so each observer holds one listener.
            this.onUpdateUserDelegate = onUpdateUserDelegate;

            var userService = SingletonComponent<UserService>.Instance;
            if (userService.onUpdateUserDelegate != null)
            {
                userService.onUpdateUserDelegate += onUpdateUserDelegate;
            }
            else
            {
                userService.onUpdateUserDelegate = onUpdateUserDelegate;
            }
        }

        public void RemoveListener()
        {
            if (onUpdateUserDelegate != null)
            {
                var userService = SingletonComponent<UserService>.Instance;
                // The singleton may already be gone during teardown, and in that case nothing is
                // removed.
                if (userService != null)
                {
                    if (userService.onUpdateUserDelegate != null)
                    {
                        userService.onUpdateUserDelegate -= onUpdateUserDelegate;
                    }
                }
            }
        }
    }
}
