/*
 * Immutable segment from (X1, Y1) to (X2, Y2) with float coordinates, set only through the
 * constructor.
 */
namespace Core
{
    public struct Line
    {
        public float X1 { get; }
        public float Y1 { get; }
        public float X2 { get; }
        public float Y2 { get; }

        public Line(float x1, float y1, float x2, float y2)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
        }

    }
}
