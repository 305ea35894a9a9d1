/*
 * Lists nine content positions, one for each pairing of vertical row and horizontal placement.
 */
namespace vellaro.logiVis.View
{
    public enum LvContentAlignment { BottomCenter, BottomLeft, BottomRight, MiddleCenter, MiddleLeft, MiddleRight, TopCenter, TopLeft, TopRight }
}
