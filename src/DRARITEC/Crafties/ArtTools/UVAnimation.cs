/*
 * Shows one cell of a texture grid, chosen from a value read off another transform. Start scales
 * the texture to one cell. Each Update scales GetValue() by _posXScale, adds _indexOffset, rounds
 * to a cell index and turns that into a texture offset, writing it only when it moved by more than
 * half a cell. UVAnimationMulti reads a chosen position, rotation or scale component instead of
 * local X.
 */
using UnityEngine;

namespace DRARITEC.Crafties.ArtTools   
{
	public class UVAnimation : MonoBehaviour
	{
		[SerializeField]
		private int _gridWidth = 4;

		[SerializeField]
		private int _gridHeight = 4;

		[SerializeField]
		private float _posXScale = -100;

		[SerializeField]
		protected Transform _animatedNode;

		private Vector2 _cellSize;

		private Material _material;

		private Vector2 _prevOffset;

		[SerializeField]
		private string _texture = "_MainTex";
		
		[SerializeField]
		private int _indexOffset;

		public void Start()
		{
			if (_animatedNode == null)
			{
				Debug.LogError("Animated node not set!",this);
				return;
			}
		
			// With a 4 by 4 grid, each cell is 0.25 by 0.25 in texture space.
			_cellSize = new Vector2(1f/_gridWidth, 1f/_gridHeight);
			// Renderer.material gives this renderer its own material instance, so the offset
			// changes do not reach other objects.
			_material = GetComponent<Renderer>().material;
			_material.SetTextureScale(_texture, _cellSize);
			_prevOffset = _material.GetTextureOffset(_texture);
		}

		public void Update()
		{
			if (_animatedNode == null)
			{
				return;
			}

			float interpolateValue = GetValue()*_posXScale;

			// With local X -0.03 and scale -100, 3 + 0.5 truncates to cell 3. The int cast
			// truncates toward zero, so sums above -1 and below 1 all give 0.
			var cellIndex = (int) (_indexOffset + interpolateValue + 0.5f);
			var offset = GetCellOffset(cellIndex);


			if (offset.x - _prevOffset.x > _cellSize.x/2 ||
			    offset.x - _prevOffset.x < -_cellSize.x / 2 ||
			    offset.y - _prevOffset.y > _cellSize.y / 2 ||
			    offset.y - _prevOffset.y < -_cellSize.y/2)
			{
				_material.SetTextureOffset(_texture, offset);
				_prevOffset = offset;
			}
		}

		protected virtual float GetValue()
		{
			return _animatedNode.transform.localPosition.x;
		}

		private Vector2 GetCellOffset(int cellIndex)
		{
			// Index 5 on a width of 4 gives row 1, column 1, offset (0.25, 0.25).
			int row = cellIndex / _gridWidth;
			int column = cellIndex - row * _gridWidth;

			return new Vector2(column * _cellSize.x, row * _cellSize.y);
		}
	}

   class UVAnimationMulti : UVAnimation
   {
       [SerializeField]
       private AnimatedAttribute _attribute;
		
		public enum AnimatedAttribute
		{
			TranslateX,
			TranslateY,
			TranslateZ,
			RotateX,
			RotateY,
			RotateZ,
			ScaleX,
			ScaleY,
			ScaleZ
		}


		protected override float GetValue()
		{
			switch (_attribute)
			{
				case AnimatedAttribute.TranslateX:
					return _animatedNode.transform.localPosition.x;
				case AnimatedAttribute.TranslateY:
					return _animatedNode.transform.localPosition.y;
				case AnimatedAttribute.TranslateZ:
					return _animatedNode.transform.localPosition.z;
				case AnimatedAttribute.RotateX:
					// Euler angles come back in the range 0 to 360, so a small negative rotation
					// reads near 360.
					return _animatedNode.transform.localRotation.eulerAngles.x;
				case AnimatedAttribute.RotateY:
					return _animatedNode.transform.localRotation.eulerAngles.y;
				case AnimatedAttribute.RotateZ:
					return _animatedNode.transform.localRotation.eulerAngles.z;
				case AnimatedAttribute.ScaleX:
					return _animatedNode.transform.localScale.x;
				case AnimatedAttribute.ScaleY:
					return _animatedNode.transform.localScale.y;
				case AnimatedAttribute.ScaleZ:
					return _animatedNode.transform.localScale.z;
				default:
					return _animatedNode.transform.localPosition.x;
			}
		}		
    }
}
