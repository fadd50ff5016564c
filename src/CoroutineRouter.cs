/*
 * A component that only hosts a coroutine for code that is not itself a component. Each router
 * serves one routine: once the routine ends, the router's object is removed.
 */
using System.Collections;
using UnityEngine;

public class CoroutineRouter : MonoBehaviour {

    public new void StartCoroutine(IEnumerator routine) {
        base.StartCoroutine(RunThenDestroy(routine));
    }

    private IEnumerator RunThenDestroy(IEnumerator routine) {
        while (routine.MoveNext()) {
            yield return routine.Current;
        }
        Destroy(gameObject);
    }
}
