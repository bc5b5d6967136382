/*
 * Base for fraction shapes: it stores size, denominator and numerator, then runs the subclass
 * steps in a fixed order. Colours, line width and type are set through setters. The colour setters
 * only take effect at the next initialization, because the images are recoloured there.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.SlicedObjects
{
	public abstract class SlicedObject : MonoBehaviour
	{
		public enum SlicedObjectType
		{
			NONE = 0,
			CIRCLE,
			TRIANGLE,
			SQUARE,
			RECTANGLE,
			PENTAGON,
			HEXAGON,
			OCTAGON,
		}

		/// <summary>
		/// Steps that subclasses advance by one per Help call.
		/// </summary>
		protected enum HelpState
		{
			INITIAL = 0,
			DRAWN_HELP_LINES,
			ERASED_BASE_LINES,
		}

		public SlicedObjectType CurrentSlicedType { get; private set; }

		public float LineWidth { get; private set; } = 6;

		/// <summary>
		/// Floats, so ratios such as 1 / _denominator use float division.
		/// </summary>
		protected float _size;
		protected float _denominator;
		protected float _numerator;

		public Color FillColor { get; private set; } = new Color32(146, 185, 247, 255);
		public Color BackgroundColor { get; private set; } = Color.white;

		[SerializeField]
		protected Image _fillImage;
		[SerializeField]
		protected Image _backgroundImage;

		protected abstract void SetSize();
		protected abstract void SetDivisions();

		/// <summary>
		/// Order matters: sizes must exist before lines are drawn from them, and SetFillAmount runs
		/// last.
		/// </summary>
		public virtual void InitializeFractionObject(float size, float denominator, float numerator)
		{
			_size = size;
			_denominator = denominator;
			_numerator = numerator;

			SetSize();
			AssignColors();
			SetDivisions();
			SetFillAmount();
		}

		protected virtual void SetFillAmount()
		{
		}

		protected virtual void AssignColors()
		{
			// Skipped unless both images are assigned.
			if (_backgroundImage != null && _fillImage != null)
			{
				_backgroundImage.color = BackgroundColor;
				_fillImage.color = FillColor;
			}
		}

		public void SetBackgroundColor(Color color)
		{
			BackgroundColor = color;
		}

		public void SetFillColor(Color color)
		{
			FillColor = color;
		}

		public void SetCurrentSlicedType(SlicedObjectType type)
		{
			CurrentSlicedType = type;
		}

		public void SetLineWidth(float width)
		{
			LineWidth = width;
		}

		public virtual void Help(float irreductibleDenominator)
		{ }
	}
}
