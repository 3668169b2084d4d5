namespace MeshView
{
    /// <summary>
    /// An algorithm object that the mesh view draws after the mesh.
    /// </summary>
    public interface IMeshDisplay
    {
        /// <summary>
        /// Draws with OpenGL, in the view's current context and transformation.
        /// </summary>
        void Display();
        /// <summary>
        /// Pushes the object's data again when its record is shown.
        /// </summary>
        void SetData();
    }
}
