/*
 * Marker components that CarController reads on trigger contact. BarrierID's type picks the
 * collision outcome, and GuidBarrierID's number picks which car colour calls GuiState.
 */
using System.Collections.Generic;
using UnityEngine;

public enum BarrierType{
    RedBall,
    BlueBall,
    GrayBall,
    RedJumper,
    BlueJumper,
    RedCombo,
    BlueCombo,
    RedMiss,
    BlueMiss,
    Destory
}

public enum SpeciMoveType{
    Null,
    Scale,
    Swap
}

public class BarrierID : MonoBehaviour {

    public BarrierType _BarrierType;
    public SpeciMoveType _SpeciMoveType;
    public List<short> SpecChildIndexArray = new List<short>(2);
    public int BarrierIndex;
}

public class GuidBarrierID : MonoBehaviour {

    public short GuidBarrier;
}
