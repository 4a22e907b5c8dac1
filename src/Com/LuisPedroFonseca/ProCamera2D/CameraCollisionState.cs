/*
 * Eight flags, one V and one H flag for each camera corner, recording which corner collisions are
 * present.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public struct CameraCollisionState
	{
		public bool VTopLeft;
		public bool HTopLeft;
		public bool VTopRight;
		public bool HTopRight;
		public bool VBottomLeft;
		public bool HBottomLeft;
		public bool VBottomRight;
		public bool HBottomRight;
	}
}
