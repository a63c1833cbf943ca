/*
 * Mesh effect that spreads the characters of a sibling Text horizontally. The gap grows in steps
 * of spacing percent of the font size, and lines are shifted back according to their horizontal
 * alignment. It walks the vertex stream six vertices per glyph, line by line, and skips one glyph
 * slot per newline. Changing spacing marks the vertices dirty so the mesh is rebuilt.
 */
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Effects/Extensions/Letter Spacing")]
	public class LetterSpacing : BaseMeshEffect
	{
		// fields

		[SerializeField]
		private float m_spacing;

		// constructors

		protected LetterSpacing() { }

		// properties

		public float spacing
		{
			get { return m_spacing; }
			set
			{
				// An unchanged value returns early, avoiding a needless mesh rebuild.
				if (m_spacing == value)
					return;
				m_spacing = value;

				if (graphic != null)
					graphic.SetVerticesDirty();
			}
		}

		// methods

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return;

			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			var text = GetComponent<Text>();
			if (text == null)
			{
				Debug.LogWarning("LetterSpacing: Missing Text component");
				return;
			}
			string[] lines = text.text.Split('\n');
			Vector3 pos;

			// Example: spacing 10 at font size 20 gives 10 * 20 / 100 = 2 units between glyph
			// offsets.
			float letterOffset = spacing * text.fontSize / 100f;
			// Alignments not listed below keep 0, meaning no shift.
			float alignmentFactor = 0;
			int glyphIdx = 0;

			switch (text.alignment)
			{
				case TextAnchor.LowerLeft:
				case TextAnchor.MiddleLeft:
				case TextAnchor.UpperLeft:
					alignmentFactor = 0f;
					break;
				case TextAnchor.LowerCenter:
				case TextAnchor.MiddleCenter:
				case TextAnchor.UpperCenter:
					alignmentFactor = 0.5f;
					break;
				case TextAnchor.LowerRight:
				case TextAnchor.MiddleRight:
				case TextAnchor.UpperRight:
					alignmentFactor = 1f;
					break;
			}

			for (int lineCount = 0; lineCount < lines.Length; lineCount++)
			{
				string s = lines[lineCount];
				// Example: 5 characters, offset 2, centered: (5 - 1) * 2 * 0.5 = 4, so the glyphs
				// shift by -4, -2, 0, 2 and 4.
				float alignmentOffset = ((s.Length - 1) * letterOffset) * alignmentFactor;
				for (int i = 0; i < s.Length; i++)
				{
					
					// Each glyph is six vertices, two triangles, laid out consecutively in the
					// stream.
					int idx1 = glyphIdx * 6 + 0;
					int idx2 = glyphIdx * 6 + 1;
					int idx3 = glyphIdx * 6 + 2;
					int idx4 = glyphIdx * 6 + 3;
					int idx5 = glyphIdx * 6 + 4;
					int idx6 = glyphIdx * 6 + 5;

					// This exits before vh.Clear, so when the stream runs short, none of the
					// shifts are written back.
					if (idx6 > verts.Count - 1)
						return; // break if there are more characters than the strings contain

					var vert1 = verts[idx1];
					var vert2 = verts[idx2];
					var vert3 = verts[idx3];
					var vert4 = verts[idx4];
					var vert5 = verts[idx5];
					var vert6 = verts[idx6];

					pos = Vector3.right * (letterOffset * i - alignmentOffset);

					vert1.position += pos;
					vert2.position += pos;
					vert3.position += pos;
					vert4.position += pos;
					vert5.position += pos;
					vert6.position += pos;

					verts[idx1] = vert1;
					verts[idx2] = vert2;
					verts[idx3] = vert3;
					verts[idx4] = vert4;
					verts[idx5] = vert5;
					verts[idx6] = vert6;

					glyphIdx++;
				}

				glyphIdx++; // we are skipping over the newline characters that aren't passed in by Text
			}

			// The mesh is replaced with the shifted triangle stream.
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}
}
