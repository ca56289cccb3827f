using UnityEngine;

public class GuidBarrierID : MonoBehaviour {

    /// <summary>
    /// On level 1, CarController compares this value with 1 and 2.
    /// </summary>
    public short GuidBarrier;
}
