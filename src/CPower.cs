/*
 * On each left mouse press, every Rigidbody under target, target included, becomes non-kinematic
 * and gets an impulse of power along this object's forward direction.
 */
using UnityEngine;

public class CPower : MonoBehaviour {

    //========== [Inspector 변수 선언]
    [SerializeField]
    private Transform target;
    [SerializeField]
    private float power;

    //==========

    //========== [Unit 함수 선언]
	void Update () {

        if (Input.GetMouseButtonDown(0))
        {
            var children = target.GetComponentsInChildren<Rigidbody>();
            for (int i = 0; i < children.Length; ++i)
            {
                var direction = transform.rotation * Vector3.forward;

                children[i].isKinematic = false;
                children[i].AddForce(direction * power, ForceMode.Impulse);
            }
        }


    }
    //==========

}
