/*
 * Holds an argument and a callback; Action() passes the stored argument to the callback and does
 * nothing while the callback is null.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Quavibex
{
    public class DataAction<T>
    {
        public T Arg;
        public UnityAction<T> ActionFunction;

        public DataAction(){
            
        }

        public DataAction(T arg, UnityAction<T> action){
            this.Arg = arg;
            this.ActionFunction = action;
        }

        public void Action()
        {
            if(ActionFunction != null)
                ActionFunction(Arg);
        }
    }
}
