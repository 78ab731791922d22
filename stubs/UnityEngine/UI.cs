// Stand-in for Unity's UI package (UnityEngine.UI): Canvas, the graphics (Text, Image) and their
// mesh rebuild with mesh effects, the controls (Selectable, Button, Slider, ScrollRect,
// InputField) and the vertex types the mesh effects work on. Nothing is drawn here; each graphic
// keeps the mesh it would draw.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	/// <summary>
	/// The root of a UI tree; a plain marker here.
	/// </summary>
	public class Canvas : Behaviour
	{
	}
}

namespace UnityEngine.UI
{
	/// <summary>
	/// One vertex of a UI mesh.
	/// </summary>
	public struct UIVertex
	{
		public Vector3 position;
		public Color color;
		public Vector2 uv0;

		/// <summary>A vertex at the origin, white, with texture coordinate (0, 0).</summary>
		public static readonly UIVertex simpleVert = new UIVertex
		{
			position = new Vector3(0f, 0f, 0f),
			color = Color.white,
			uv0 = new Vector2(0f, 0f),
		};
	}

	/// <summary>
	/// The mesh of a graphic while it is being built: vertices and the triangles over them.
	/// </summary>
	public class VertexHelper
	{
		readonly List<UIVertex> vertices = new List<UIVertex>();
		readonly List<int> indices = new List<int>();

		/// <summary>Empties the mesh.</summary>
		public void Clear()
		{
			vertices.Clear();
			indices.Clear();
		}

		/// <summary>
		/// Fills stream with the triangles' vertices, three per triangle, in order.
		/// </summary>
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in indices) stream.Add(vertices[i]);
		}

		/// <summary>
		/// Adds triangles given as a stream, three vertices per triangle.
		/// </summary>
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			if (verts == null) return;
			foreach (UIVertex v in verts)
			{
				indices.Add(vertices.Count);
				vertices.Add(v);
			}
		}

		internal void addVert(UIVertex v)
		{
			vertices.Add(v);
		}

		internal void addTriangle(int a, int b, int c)
		{
			indices.Add(a);
			indices.Add(b);
			indices.Add(c);
		}
	}

	/// <summary>
	/// Something drawn on a canvas. A graphic is dirty when new and whenever it changes; at the
	/// end of the frame each dirty, active one is rebuilt: its quad goes through the mesh effects
	/// on its GameObject and the result is kept in mesh.
	/// </summary>
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		/// <summary>Width and height of the graphic's rectangle, centred on its object.</summary>
		public Vector2 size = new Vector2(100f, 100f);

		/// <summary>The vertices of the last rebuild, three per triangle.</summary>
		public List<UIVertex> mesh = new List<UIVertex>();

		static List<Graphic> dirtyGraphics = new List<Graphic>();
		bool dirty;

		protected Graphic()
		{
			SetAllDirty();
		}

		public Color color
		{
			get { return m_Color; }
			set
			{
				m_Color = value;
				SetAllDirty();
			}
		}

		/// <summary>Asks for a rebuild at the end of the frame.</summary>
		public void SetAllDirty()
		{
			if (dirty) return;
			dirty = true;
			dirtyGraphics.Add(this);
		}

		/// <summary>
		/// Rebuilds every dirty graphic that is active and enabled in the scene; inactive ones wait,
		/// destroyed ones and prefab parts are dropped. EngineHost.step() calls this after Update.
		/// </summary>
		internal static void rebuildDirtyGraphics()
		{
			if (dirtyGraphics.Count == 0) return;
			List<Graphic> pending = dirtyGraphics;
			dirtyGraphics = new List<Graphic>();
			foreach (Graphic g in pending)
			{
				if (g == null)
				{
					continue;
				}
				if (!g.gameObject.inScene)
				{
					// A prefab part is never drawn; its copies are rebuilt on their own.
					g.dirty = false;
					continue;
				}
				if (!g.isActiveAndEnabled)
				{
					dirtyGraphics.Add(g);
					continue;
				}
				g.dirty = false;
				try
				{
					g.rebuild();
				}
				catch (Exception e)
				{
					Debug.LogError(e.Message);
					string trace = e.StackTrace;
					if (!string.IsNullOrEmpty(trace)) Debug.LogError(trace.Split('\n')[0].Trim());
				}
			}
		}

		void rebuild()
		{
			VertexHelper vh = new VertexHelper();
			float left = -size.x / 2f, right = size.x / 2f;
			float bottom = -size.y / 2f, top = size.y / 2f;
			vh.addVert(vertex(left, bottom, 0f, 0f));
			vh.addVert(vertex(left, top, 0f, 1f));
			vh.addVert(vertex(right, top, 1f, 1f));
			vh.addVert(vertex(right, bottom, 1f, 0f));
			vh.addTriangle(0, 1, 2);
			vh.addTriangle(2, 3, 0);
			foreach (BaseMeshEffect effect in gameObject.GetComponents<BaseMeshEffect>())
			{
				if (effect.IsActive()) effect.ModifyMesh(vh);
			}
			mesh.Clear();
			vh.GetUIVertexStream(mesh);
		}

		UIVertex vertex(float x, float y, float u, float v)
		{
			UIVertex vert = UIVertex.simpleVert;
			vert.position = new Vector3(x, y, 0f);
			vert.color = m_Color;
			vert.uv0 = new Vector2(u, v);
			return vert;
		}
	}

	/// <summary>
	/// A text label.
	/// </summary>
	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";

		public string text
		{
			get { return m_Text; }
			set
			{
				m_Text = value ?? "";
				SetAllDirty();
			}
		}
	}

	/// <summary>
	/// A picture showing a sprite.
	/// </summary>
	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] bool m_PreserveAspect;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set
			{
				m_Sprite = value;
				SetAllDirty();
			}
		}

		public bool preserveAspect
		{
			get { return m_PreserveAspect; }
			set
			{
				m_PreserveAspect = value;
				SetAllDirty();
			}
		}
	}

	/// <summary>
	/// The tints of a control; the scripts set the normal one.
	/// </summary>
	public struct ColorBlock
	{
		public Color normalColor;
	}

	/// <summary>
	/// A control the player can use while it is interactable.
	/// </summary>
	public class Selectable : MonoBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		[SerializeField] ColorBlock m_Colors = new ColorBlock { normalColor = Color.white };
		[SerializeField] Graphic m_TargetGraphic;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public ColorBlock colors
		{
			get { return m_Colors; }
			set { m_Colors = value; }
		}

		/// <summary>
		/// The control's picture: the Image on its own object, as the editor sets it up.
		/// </summary>
		public Image image
		{
			get
			{
				if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Image>();
				return m_TargetGraphic as Image;
			}
		}
	}

	/// <summary>
	/// A button: tapping it runs onClick.
	/// </summary>
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	/// <summary>
	/// A bar showing value out of maxValue; value stays between 0 and maxValue.
	/// </summary>
	public class Slider : Selectable
	{
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;

		public float maxValue
		{
			get { return m_MaxValue; }
			set
			{
				m_MaxValue = value;
				m_Value = clamp(m_Value);
			}
		}

		public float value
		{
			get { return m_Value; }
			set { m_Value = clamp(value); }
		}

		float clamp(float v)
		{
			if (v > m_MaxValue) v = m_MaxValue;
			if (v < 0f) v = 0f;
			return v;
		}
	}

	/// <summary>
	/// A scrolling view; the vertical position runs from 0 (bottom) to 1 (top).
	/// </summary>
	public class ScrollRect : MonoBehaviour
	{
		[SerializeField] float m_VerticalNormalizedPosition = 1f;

		public float verticalNormalizedPosition
		{
			get { return m_VerticalNormalizedPosition; }
			set { m_VerticalNormalizedPosition = value; }
		}
	}

	/// <summary>
	/// A text box the player types into.
	/// </summary>
	public class InputField : Selectable
	{
		[SerializeField] string m_Text = "";

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}
	}

	/// <summary>
	/// A script that changes the mesh of the graphic on its GameObject when it is rebuilt.
	/// </summary>
	public abstract class BaseMeshEffect : MonoBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);

		/// <summary>True while the effect is enabled on an active object.</summary>
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}
}
