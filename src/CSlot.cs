/*
 * Base for list rows, each giving its own initialize and refresh.
 */
using UnityEngine;

public abstract class CSlot : MonoBehaviour
{
	public abstract void initialize();
	public abstract void refresh();
}
