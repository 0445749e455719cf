using System;
using System.Linq;

/// <summary>
/// Being a struct, each copy holds its own subscriber list, so subscribing through a copy leaves
/// the original untouched.
/// </summary>
public struct DCAction<T, U> {
    // listener action 등록, subscriber list에서 등록된 함수 중복 방지
    event Action<T, U> onAction;
    public event Action<T, U> OnAction {
        add {
            if (onAction == null 
                || !onAction.GetInvocationList().Contains(value)) {
                onAction += value;
            }
        }
        remove { onAction -= value; }
    }

    // 구독자 제한(지정 리스너 하나), 관리자(풀러)용
    public event Action<T, U> JustAction {
        add {
            onAction = null;
            onAction += value;
        }
        remove { onAction -= value; }
    }

    // 이벤트 실행(onAction()은 등록자가 없을 때 에러 발생)
    public void doAction(T arg, U arg2) {
        if (onAction != null) {
            onAction(arg, arg2);
        }
    }
}
