/*
 * Command whose initialization only runs the optional callback given at construction. With no
 * callback, initialization does nothing.
 */
namespace Quavibex.Battle.InnerCommands
{
    using System;

    public class CommandPause : Command
    {
        readonly Action m_onInterrupt;

        public CommandPause(Action onInterrupt = null) : base()
        {
            m_onInterrupt = onInterrupt;
        }

        protected override void OnInitialize()
        {
            if (m_onInterrupt != null)
            {
                m_onInterrupt();
            }
        }
    }
}
