using System.ComponentModel;
using System.Windows.Forms;

namespace MyGeometry
{
    /// <summary>
    /// Define the interface of Deformer class.
    /// </summary>
    [TypeConverter(typeof(DeformerConverter))]
    public interface Deformer
    {
        void Deform();
        void Update();
        void Display();
        void Move();
        void MouseDown();
        void MouseUp();
    }
}
