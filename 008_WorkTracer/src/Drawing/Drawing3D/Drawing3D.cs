/*
 * Declares a 3D scene that takes a camera and objects to add or delete, and a renderer built on
 * it. The renderer is driven through Init, ViewSize, Begin, Render, End and Destroy against a
 * Windows Forms Control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using WorkTracer.Mathematics.Geometry;

namespace WorkTracer.Drawing.Drawing3D
{
    public interface IScene
    {
        void SetCamera(Camera Camera);
        Boolean ClearConveyor();
        Boolean Add(Object Value);
        Boolean Delete(Object Value);
    }

    public interface IVideoConveyor : IScene
    {
        bool Init(Control Control, int _SizeX, int _SizeY, int _RenderQuantity, Color _BackgroundColor, bool _Stereo);
        void Destroy();
        void ViewSize(int _SizeX, int _SizeY);
        Boolean Begin();
        Boolean Render();
        Boolean End();
    }
}
