/*
 * Empty component: Start does nothing, so attaching it changes no behavior.
 */
using UnityEngine;

public class DeviceQualityManage : MonoBehaviour {

    void Start()
    {

    }

}
