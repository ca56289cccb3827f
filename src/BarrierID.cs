using System.Collections.Generic;
using UnityEngine;

public class BarrierID : MonoBehaviour {

    /// <summary>
    /// CarController chooses the collision response from this value alone.
    /// </summary>
    public BarrierType _BarrierType;
    public SpeciMoveType _SpeciMoveType;
    public List<short> SpecChildIndexArray = new List<short>(2);
    public int BarrierIndex;
}
