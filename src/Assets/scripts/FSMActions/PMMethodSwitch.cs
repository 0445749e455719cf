using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Logic)]
    [Tooltip("Calls a method of the owner's scripts and sends the event at the index of its result (an int; a bool: false 0, true 1).")]
    public class PMMethodSwitch : FsmStateAction
    {
        [RequiredField]
        public string methodName;
        public FsmEvent[] sendEvent;

        public override void Reset()
        {
            methodName = string.Empty;
            sendEvent = new FsmEvent[0];
        }

        public override void OnEnter()
        {
            Finish();
            foreach (MonoBehaviour behaviour in Owner.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = behaviour.GetType().GetMethod(methodName, new System.Type[0]);
                if (method == null) continue;
                object result = method.Invoke(behaviour, null);
                int index = result is bool ? ((bool)result ? 1 : 0) : (int)result;
                if (index < sendEvent.Length) Fsm.Event(sendEvent[index]);
                return;
            }
            Debug.LogError("PMMethodSwitch: no method " + methodName);
        }
    }
}
