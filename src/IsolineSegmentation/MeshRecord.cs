/*
 * Bundles a loaded mesh with its view transformation, source file name and the algorithm objects
 * attached to it. Browsable(false) hides members from a property grid, and ReadOnly(true) shows
 * Filename without allowing edits.
 */
using System.Collections.Generic;
using MyGeometry;
using MeshView;
using System.ComponentModel;

namespace IsolineSegmentation
{
    public class MeshRecord
    {
        [Browsable(false)]
        public Mesh Mesh { get; set; }
        [Browsable(false)]
        public Matrix4d CurrentTransformation { get; set; }
        [ReadOnly(true)]
        public string Filename { get; set; }
        [Browsable(false)]
        public List<IMeshDisplay> AlgorithmObjects { get; set; }

        /// <summary>
        /// Both counts read through Mesh, so they throw if Mesh has been set to null.
        /// </summary>
        public int VertexCount { get { return Mesh.VertexCount; } }
        public int FaceCount { get { return Mesh.FaceCount; } }

        public IsolineSegmenter IsolineSegmenter { get; set; }
        public RandomWalkSegmenter RandomWalkSegmenter { get; set; }
        public MeshRecord(Mesh m)
        {
            this.Mesh = m;
            this.CurrentTransformation = Matrix4d.IdentityMatrix();

            AlgorithmObjects = new List<IMeshDisplay>();
        }
    }
}
