/*
 * Stretches, turns and moves this object each LateUpdate so its local points PointBgn and PointEnd
 * meet the first two mount objects. Stretch lengthens the cached reference segment along the
 * stretch direction until it matches the distance between the mounts. It turns that change into a
 * per-axis scale ratio and rotates the segment onto the mount vector, with ViewDir fixing the
 * roll.
 */
using System;
using UnityEngine;

namespace DRARITEC.Animation
{
	public class StretchFX : MonoBehaviour,  IMountableFX 
		 {
		public Vector3 PointBgn;
		public Vector3 PointEnd;

		public Vector3 StretchDir= new Vector3(1,0,0);

		public bool AutoStretchDir;
		public bool ViewDirByCamera;

		public Vector3 ViewDir = new Vector3(0,0,1);

		private Vector3 _bgn;
		private Vector3 _end;
		private Vector3 _segmentDir;
		private float _segmentLen;

		private Vector3 _origScale;

		private Vector3 _stretchDir;

		//for dynamic mounting
		[Serializable]
		public class MountObject
		{
			public Transform Object;
			public bool UserDefined;
		}
		
		/// <summary>
		/// LateUpdate reads entries 0 and 1 directly, whatever their UserDefined flag.
		/// </summary>
		public MountObject[] MountObjects = new[]
		{
			new MountObject(), new MountObject()
		};

		public int MountPointsCount 
		{
			get 
			{
				int cnt = 0;
				foreach (var mountObject in MountObjects) 
				{
					if (!mountObject.UserDefined)
						cnt++;
				}
				return cnt;
			}
		}

		/// <summary>
		/// The index counts only entries without UserDefined, so with entries user, auto, auto,
		/// index 1 sets the third. An index past the last such entry throws.
		/// </summary>
		public void SetMountPoint(int idx, Transform obj)
		{
			foreach (var mountObject in MountObjects) 
			{
				if (!mountObject.UserDefined)
					idx--;
				
				if (idx == -1) 
				{
					mountObject.Object = obj;
					break;
				}
			}
			if (idx >= 0)
				throw new ArgumentOutOfRangeException("Index of mount points for '" + gameObject.name + "' is out of range");
		}

		public Transform GetMountPoint(int idx)
		{
			foreach (var mountObject in MountObjects) 
			{
				if (!mountObject.UserDefined)
					idx--;
				
				if (idx == -1) 
				{
					return mountObject.Object;
				}
			}
			
			throw new ArgumentOutOfRangeException("Index of mount points for '" + gameObject.name + "' is out of range");
		}

		void Start()
		{
			_origScale = transform.localScale;
			// These are scaled by the starting scale only once, so the reference segment stays
			// fixed while Stretch rewrites localScale.
			_bgn = Vector3.Scale(PointBgn, _origScale);
			_end = Vector3.Scale(PointEnd, _origScale);
			_segmentDir = (_end - _bgn).normalized;
			_segmentLen = (_end - _bgn).magnitude;
			_stretchDir = AutoStretchDir ? _segmentDir : StretchDir.normalized;
		}
		
		void LateUpdate()
		{
			var from = MountObjects[0].Object;
			var to = MountObjects[1].Object;

			if (from != null && to != null)
			{
				Stretch(from.position, to.position);
			}
		}

		private void Stretch(Vector3 from, Vector3 to)
		{
			var vec = to - from;

			var segment = _segmentDir * _segmentLen;
			var stretchDot = Vector3.Dot(_segmentDir, _stretchDir);
			var vecSqrMag = vec.sqrMagnitude;
			var segmentLen = _segmentLen;

			// Solves |segment + t·stretchDir| = |vec| for t. With segment length 1, stretch along
			// the segment and mounts 4 apart, this gives 16, so t = 4 - 1 = 3. Negative values
			// clamp to zero.
			var discriminant = segmentLen*segmentLen*(stretchDot * stretchDot - 1) + vecSqrMag;
			var additionalStretch = _stretchDir * (Mathf.Sqrt(Mathf.Max(discriminant, 0)) - segmentLen * stretchDot);

			var newSegment = segment + additionalStretch;

			// Axes on which the reference segment has no extent keep a ratio of 1.
			var scaleRatio = new Vector3(
				Mathf.Abs(segment.x) > Mathf.Epsilon ? newSegment.x / segment.x : 1,
				Mathf.Abs(segment.y) > Mathf.Epsilon ? newSegment.y / segment.y : 1,
				Mathf.Abs(segment.z) > Mathf.Epsilon ? newSegment.z / segment.z : 1);

			var yDir = Vector3.Cross(newSegment, Vector3.Cross(Vector3.up, newSegment).normalized);

			var q1 = Quaternion.Inverse(Quaternion.LookRotation(newSegment, yDir));
			var q2 = Quaternion.LookRotation(vec, Vector3.Cross(vec, ViewDir).normalized);


			transform.rotation = q2 * q1;
			transform.position = from - transform.rotation * Vector3.Scale(_bgn, scaleRatio);
			transform.localScale = Vector3.Scale(_origScale, scaleRatio);
		}

		/// <summary>
		/// Takes the forward of whichever camera is rendering this object's layer.
		/// </summary>
		void OnRenderObject() {
			if (ViewDirByCamera && Camera.current != null && (Camera.current.cullingMask & 1 << gameObject.layer) != 0)
			{
				ViewDir = Camera.current.transform.forward;
			}
		}
	}


}
