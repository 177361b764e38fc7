namespace Elvator.UI.Games.PathFollowing
{
    /// <summary>One sample of a path-following run: the tilt angle at a gameplay tick.</summary>
    public struct PathPoint
    {
        public PathPoint(int tick, float angle)
        {
            Tick = tick;
            Angle = angle;
        }

        public int Tick { get; private set; }
        public float Angle { get; private set; }
    }
}
