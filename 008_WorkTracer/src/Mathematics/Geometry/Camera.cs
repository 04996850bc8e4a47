namespace WorkTracer.Mathematics.Geometry
{
    /// <summary>
    /// The point of view that a 3-D scene (Drawing3D's IScene) is rendered from.
    /// </summary>
    public class Camera
    {
    }
}
