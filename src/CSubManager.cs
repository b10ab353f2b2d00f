/*
 * Base for managers, each of which must supply a public initialize method.
 */
using UnityEngine;

public abstract class CSubManager : MonoBehaviour {

    public abstract void initialize();
}
