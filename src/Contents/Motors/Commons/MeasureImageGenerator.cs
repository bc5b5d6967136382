/*
 * Picks sprite entries from two arrays filled in the inspector, and converts quantities between
 * units by powers of ten. Each unit lookup clears a shared scratch list and copies in the entries
 * whose unit matches, or whose value and unit both match in the measure variants. It then returns
 * one of those entries at random. General measures come from _measureImages and time measures from
 * _timeMeasureImages. Because the scratch lists are reused, only the returned struct copy outlives
 * the call. The conversion methods use the integer values of the unit enums as exponents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Commons
{
	public class MeasureImageGenerator : MonoBehaviour
	{
		/// <summary>
		/// One inspector entry pairing a sprite with a quantity in several dimensions; each lookup
		/// reads only the value and unit of the dimension it filters on.
		/// </summary>
		[Serializable]
		public struct MeasureImageType
		{
			public string _id;
			public Sprite _image;

			public int _longitude;
			public Utils.LongitudeUnits _longitudeUnit;

			public int _altitude;
			public Utils.LongitudeUnits _altitudeUnit;

			public int _mass;
			public Utils.MassUnits _massUnit;

			public int _capacity;
			public Utils.CapacityUnits _capacityUnit;

			public float _surface;
			public Utils.SurfaceUnits _surfaceUnit;
		}

		[Serializable]
		public struct TimeMeasureImageType
		{
			public string _id;
			public Sprite _image;

			public int _time;
			public Utils.TimeUnits _timeUnit;
		}

		/// <summary>
		/// Source pool for every non-time lookup, for GetImageId and for GetRandomMeasureImage;
		/// this class reads it but never modifies it.
		/// </summary>
		[SerializeField]
		private MeasureImageType[] _measureImages;

		[SerializeField]
		private TimeMeasureImageType[] _timeMeasureImages;

		/// <summary>
		/// Scratch buffers rebuilt on every lookup; entries are structs, so the value a lookup
		/// returns is a copy and is unaffected by the next Clear.
		/// </summary>
		private List<MeasureImageType> _imageList = new List<MeasureImageType>();
		private List<TimeMeasureImageType> _timeImageList = new List<TimeMeasureImageType>();

		private bool _found;

		/// <summary>
		/// Filters by unit alone. Unity's integer Random.Range excludes its upper bound, so each
		/// match is equally likely; with no match it returns 0, and indexing the empty list throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public MeasureImageType GetImageLongitudeUnit(Utils.LongitudeUnits unit)
		{
			_imageList.Clear();
			for (int i = 0; i < _measureImages.Length; ++i)
			{
				if (_measureImages[i]._longitudeUnit == unit)
				{
					_imageList.Add(_measureImages[i]);
				}
			}
			return _imageList[UnityEngine.Random.Range(0, _imageList.Count)];
		}

		/// <summary>
		/// Compares the altitude unit field, which uses the same unit enum as longitude; the random
		/// pick and the behaviour on no match are the same as in the longitude lookup.
		/// </summary>
		public MeasureImageType GetImageAltitudeUnit(Utils.LongitudeUnits unit)
		{
			_imageList.Clear();
			for (int i = 0; i < _measureImages.Length; ++i)
			{
				if (_measureImages[i]._altitudeUnit == unit)
				{
					_imageList.Add(_measureImages[i]);
				}
			}
			return _imageList[UnityEngine.Random.Range(0, _imageList.Count)];
		}

		public MeasureImageType GetImageMassUnit(Utils.MassUnits unit)
		{
			_imageList.Clear();
			for (int i = 0; i < _measureImages.Length; ++i)
			{
				if (_measureImages[i]._massUnit == unit)
				{
					_imageList.Add(_measureImages[i]);
				}
			}
			return _imageList[UnityEngine.Random.Range(0, _imageList.Count)];
		}

		public MeasureImageType GetImageCapacityUnit(Utils.CapacityUnits unit)
		{
			_imageList.Clear();
			for (int i = 0; i < _measureImages.Length; ++i)
			{
				if (_measureImages[i]._capacityUnit == unit)
				{
					_imageList.Add(_measureImages[i]);
				}
			}
			return _imageList[UnityEngine.Random.Range(0, _imageList.Count)];
		}

		public MeasureImageType GetImageSurfaceUnit(Utils.SurfaceUnits unit)
		{
			_imageList.Clear();
			for (int i = 0; i < _measureImages.Length; ++i)
			{
				if (_measureImages[i]._surfaceUnit == unit)
				{
					_imageList.Add(_measureImages[i]);
				}
			}
			return _imageList[UnityEngine.Random.Range(0, _imageList.Count)];
		}

		/// <summary>
		/// Both the stored value and its unit must match, e.g. measure 5 only returns entries whose
		/// longitude is 5 in that unit; several qualifying entries make the pick random among them.
		/// </summary>
		public MeasureImageType GetImageLongitudeUnitAndMeasure(int measure, Utils.LongitudeUnits unit)
		{
			_imageList.Clear();
			for (int i = 0; i < _measureImages.Length; ++i)
			{
				if (_measureImages[i]._longitude == measure && _measureImages[i]._longitudeUnit == unit)
				{
					_imageList.Add(_measureImages[i]);
				}
			}
			return _imageList[UnityEngine.Random.Range(0, _imageList.Count)];
		}

		public MeasureImageType GetImageAltitudeUnitAndMeasure(int measure, Utils.LongitudeUnits unit)
		{
			_imageList.Clear();
			for (int i = 0; i < _measureImages.Length; ++i)
			{
				if (_measureImages[i]._altitude == measure && _measureImages[i]._altitudeUnit == unit)
				{
					_imageList.Add(_measureImages[i]);
				}
			}
			return _imageList[UnityEngine.Random.Range(0, _imageList.Count)];
		}

		public MeasureImageType GetImageMassUnitAndMeasure(int measure, Utils.MassUnits unit)
		{
			_imageList.Clear();
			for (int i = 0; i < _measureImages.Length; ++i)
			{
				if (_measureImages[i]._mass == measure && _measureImages[i]._massUnit == unit)
				{
					_imageList.Add(_measureImages[i]);
				}
			}
			return _imageList[UnityEngine.Random.Range(0, _imageList.Count)];
		}

		public MeasureImageType GetImageCapacityUnitAndMeasure(int measure, Utils.CapacityUnits unit)
		{
			_imageList.Clear();
			for (int i = 0; i < _measureImages.Length; ++i)
			{
				if (_measureImages[i]._capacity == measure && _measureImages[i]._capacityUnit == unit)
				{
					_imageList.Add(_measureImages[i]);
				}
			}
			return _imageList[UnityEngine.Random.Range(0, _imageList.Count)];
		}

		public MeasureImageType GetImageSurfaceUnitAndMeasure(int measure, Utils.SurfaceUnits unit)
		{
			_imageList.Clear();
			for (int i = 0; i < _measureImages.Length; ++i)
			{
				// _surface is a float, so the int measure is widened and compared exactly; an
				// entry holding 2.5 can never match.
				if (_measureImages[i]._surface == measure && _measureImages[i]._surfaceUnit == unit)
				{
					_imageList.Add(_measureImages[i]);
				}
			}
			return _imageList[UnityEngine.Random.Range(0, _imageList.Count)];
		}

		/// <summary>
		/// Time variant: the same filter-then-random-pick steps over the separate time array and
		/// its own scratch list.
		/// </summary>
		public TimeMeasureImageType GetImageTimeUnit(Utils.TimeUnits unit)
		{
			_timeImageList.Clear();
			for (int i = 0; i < _timeMeasureImages.Length; ++i)
			{
				if (_timeMeasureImages[i]._timeUnit == unit)
				{
					_timeImageList.Add(_timeMeasureImages[i]);
				}
			}
			return _timeImageList[UnityEngine.Random.Range(0, _timeImageList.Count)];
		}

		public TimeMeasureImageType GetImageTimeUnitAndMeasure(int measure, Utils.TimeUnits unit)
		{
			_timeImageList.Clear();
			for (int i = 0; i < _timeMeasureImages.Length; ++i)
			{
				if (_timeMeasureImages[i]._time == measure && _timeMeasureImages[i]._timeUnit == unit)
				{
					_timeImageList.Add(_timeMeasureImages[i]);
				}
			}
			return _timeImageList[UnityEngine.Random.Range(0, _timeImageList.Count)];
		}

		/// <summary>
		/// Returns the first entry with an equal id; Array.Find yields default(MeasureImageType)
		/// when nothing matches, so the caller gets a null id and sprite and zeroed measures rather
		/// than an exception.
		/// </summary>
		public MeasureImageType GetImageId(string id)
		{
			return Array.Find(_measureImages, element => element._id == id);
		}

		/// <summary>
		/// Scales by ten to the difference of the enum values: if from has value 3 and to has value
		/// 0, 2 becomes 2 * 10^3 = 2000; swapping them gives 0.002, and equal units return the
		/// measure unchanged.
		/// </summary>
		public float GetLongitudeConversion(float measure, Utils.LongitudeUnits from, Utils.LongitudeUnits to)
		{
			return measure * Mathf.Pow(10.0f, (int)from - (int)to);
		}

		/// <summary>
		/// Same power-of-ten rule, applied to the mass enum values.
		/// </summary>
		public float GetMassConversion(float measure, Utils.MassUnits from, Utils.MassUnits to)
		{
			return measure * Mathf.Pow(10.0f, (int)from - (int)to);
		}

		public float GetCapacityConversion(float measure, Utils.CapacityUnits from, Utils.CapacityUnits to)
		{
			return measure * Mathf.Pow(10.0f, (int)from - (int)to);
		}

		/// <summary>
		/// Draws from the whole array regardless of unit; an empty array makes index 0 invalid and
		/// throws.
		/// </summary>
		public Sprite GetRandomMeasureImage()
		{
			return _measureImages[UnityEngine.Random.Range(0, _measureImages.Length)]._image;
		}
	}
}
