namespace WorkTracer.Windows.Forms;

using System.Drawing;
using System.Collections;

/// <summary>
/// Represents a list of images.
/// </summary>
public class ImageListCollection : ArrayList
{

    /// <summary>
    /// Adds an object to this instance.
    /// </summary>
    public int Add(Image image) => base.Add(image);
    public virtual void AddRange(Image[] images) => base.AddRange(images);
        
    /// <summary>
    /// Gets or sets the element at the specified index.
    /// </summary>
    public new Image this[int index] {
        get => (Image)base[index];
        set => base[index] = value;
    }
}
