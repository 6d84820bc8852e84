/// <summary>
/// Maps a local point to global coordinates: it rotates about -Y by orientation component 2, then
/// about -X by component 1, then about +Z by component 0, and finally adds the origin. Rotations
/// don't commute, so this order must be kept.
/// </summary>
internal static class FrameTransform
{
    internal static Point ToGlobalPoint( Point local, Point origin, Orientation orientation )
    {
        Vector3 vector = new Vector3( local.get_mkmw( 0 ), local.get_mkmw( 1 ), local.get_mkmw( 2 ) );
        AxisRotation firstRotation = new AxisRotation( new Vector3( 0d, -1d, 0d ), orientation.get_wlys( 2 ) );
        AxisRotation secondRotation = new AxisRotation( new Vector3( -1d, 0d, 0d ), orientation.get_wlys( 1 ) );
        AxisRotation thirdRotation = new AxisRotation( new Vector3( 0d, 0d, 1d ), orientation.get_wlys( 0 ) );
        vector = firstRotation.xpcl( vector );
        vector = secondRotation.xpcl( vector );
        vector = thirdRotation.xpcl( vector );
        vector += new Vector3( origin.get_mkmw( 0 ), origin.get_mkmw( 1 ), origin.get_mkmw( 2 ) );
        return new Point( vector.get_quhw( 0 ), vector.get_quhw( 1 ), vector.get_quhw( 2 ) );
    }
}
