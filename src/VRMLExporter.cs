using UnityEngine;
using System.Globalization;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Writes a model as one VRML 2.0 file inside a zip, for printing.
/// </summary>
public class VRMLExporter
{
	/// <summary>
	/// Writes every mesh under root as a Shape: its world vertices rotated and scaled, its
	/// triangles as an IndexedFaceSet and its material colour. X is negated to go from Unity's
	/// left-handed axes to VRML's right-handed ones, which also keeps the faces' front side.
	/// </summary>
	/// <param name="root">Object whose meshes are written</param>
	/// <param name="scale">Factor applied to every vertex</param>
	/// <param name="rotation">Rotation applied to every vertex</param>
	/// <param name="zipPath">Zip file to write; an existing one is replaced</param>
	public void MakeModel(GameObject root, float scale, Quaternion rotation, string zipPath)
	{
		StringWriter wrl = new StringWriter(CultureInfo.InvariantCulture);
		wrl.WriteLine("#VRML V2.0 utf8");
		foreach (MeshFilter filter in root.GetComponentsInChildren<MeshFilter>())
		{
			Mesh mesh = filter.sharedMesh;
			Renderer renderer = filter.GetComponent<Renderer>();
			Color color = renderer != null && renderer.material != null ? renderer.material.color : Color.white;

			wrl.WriteLine("Shape {");
			wrl.WriteLine("\tappearance Appearance {{ material Material {{ diffuseColor {0} {1} {2} }} }}", color.r, color.g, color.b);
			wrl.WriteLine("\tgeometry IndexedFaceSet {");
			wrl.WriteLine("\t\tcoord Coordinate { point [");
			foreach (Vector3 vertex in mesh.vertices)
			{
				Vector3 point = rotation * filter.transform.TransformPoint(vertex) * scale;
				wrl.WriteLine("\t\t\t{0} {1} {2},", -point.x, point.y, point.z);
			}
			wrl.WriteLine("\t\t] }");
			wrl.WriteLine("\t\tcoordIndex [");
			int[] triangles = mesh.triangles;
			for (int i = 0; i + 2 < triangles.Length; i += 3)
				wrl.WriteLine("\t\t\t{0}, {1}, {2}, -1,", triangles[i], triangles[i + 1], triangles[i + 2]);
			wrl.WriteLine("\t\t]");
			wrl.WriteLine("\t}");
			wrl.WriteLine("}");
		}

		using (ZipArchive zip = new ZipArchive(File.Create(zipPath), ZipArchiveMode.Create))
		using (StreamWriter writer = new StreamWriter(zip.CreateEntry(Path.GetFileNameWithoutExtension(zipPath) + ".wrl").Open()))
		{
			writer.Write(wrl.ToString());
		}
	}
}
