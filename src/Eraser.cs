/*
 * Scratch-off minigame. The dust area is split into a rows by columns grid of flags; each frame
 * the first touch, clamped inside the dust bounds, clears the cell under it, drops an eraser
 * sprite at that cell's centre and moves the hero character along through the 3D camera. When the
 * share of cells still dusty falls below 1 minus _completeValueNorm, Finished stops updates, winds
 * down the effect and animation and calls Done. The character's animator stays non-idle while
 * touched and goes idle _animationStopDelay seconds after release, a delay read per hero from a
 * CSV resource. Character must be assigned before Start runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRARITEC.Animation;
using DRARITEC.Audio;
using DRARITEC.Bears;
using DRARITEC.Bears.Config;
using DRARITEC.UserInput;
using UnityDI;
using UnityEngine;

[ExecuteInEditMode]
public class Eraser : MinigameBase
{
    [SerializeField]
    private UISprite _eraserPrefab;
    [SerializeField]
    private GameObject _eraseEffectPrefab;
    [SerializeField]
    private TweenAlpha _drawAreaAlpha;
    /// <summary>
    /// Share of cells that must be cleared; at 0.8 the game ends once fewer than a fifth remain.
    /// </summary>
    [SerializeField]
    private float _completeValueNorm = 0.8f;

    private ParticleSystem _eraseEffect;

    [SerializeField]
    private int _rowsCount = 3;

    [SerializeField]
    private int _columnsCount = 3;

    public Camera Camera3d;
    /// <summary>
    /// One flag per cell, true while dusty; it must hold at least RowsCount times ColumnsCount
    /// entries.
    /// </summary>
    public bool[] Grid = new bool[4];

    /// <summary>
    /// Margin trimmed from each side of the dust bounds before the cells are laid out.
    /// </summary>
    public Vector2 ErazeSpriteSize = Vector2.one;

    [SerializeField]
    private UISprite _dustSprite;

    [SerializeField]
    private UISprite[] _skipAreas;

    private List<Vector2> _eraseSpritePositions = new List<Vector2>();
    private Bounds _dustBounds;
    private Bounds[] _skipBoundses;
    private Animator _animator;
    public float _animationStopDelay = 0.2f;

    #region Configuration

    /// <summary>
    /// Table with one row per minigame and a stop-delay column for each hero.
    /// </summary>
    private static string ConfigFileName = "Config/Generated/ErasingAnimationDelay.csv";
    #endregion /Configuration

    [Dependency]
    public IInputController InputController { get; set; }

    public Bounds DustBounds
    {
        get { return _dustBounds; }
    }

    public int RowsCount
    {
        get { return _rowsCount; }
    }

    public int ColumnsCount
    {
        get { return _columnsCount; }
    }

    public GameObject Character
    {
        get;
        set;
    }

    // Use this for initialization
    public override void Start()
    {
        // Under ExecuteInEditMode, nothing is set up outside play mode.
        if (!Application.isPlaying) return;

        MinigameName = "Eraser";
        base.Start();

        LoadAnimationSopDelay();

        _skipBoundses = new Bounds[_skipAreas.Length];

        var effectObj = Instantiate(_eraseEffectPrefab) as GameObject;
        Character.SetActive(true);
        _animator = Character.GetComponentInChildren<Animator>();
        if (effectObj != null)
        {
            effectObj.transform.SetParent(Character.transform);
            effectObj.transform.localPosition = Vector3.zero;
            effectObj.transform.localScale = Vector3.one;
            _eraseEffect = effectObj.GetComponentInChildren<ParticleSystem>();
        }

        for (var i = 0; i < _skipAreas.Length; i++)
        {
            _skipBoundses[i] = _skipAreas[i].CalculateBounds();
        }
    }

    /// <summary>
    /// Skips the header and takes the first row whose first column equals this minigame's name;
    /// columns 1 to 3 belong to Kesha, Clod and Fox. With no matching row or another hero, the
    /// current delay stays.
    /// </summary>
    private void LoadAnimationSopDelay()
    {
        var csv = Resources.Load(ConfigFileName) as TextAsset;
        using (var reader = new StringReader(csv.text))
        {
            var headers = reader.ReadLine();

            string line = null;

            while ((line = reader.ReadLine()) != null)
            {
                var parts = line.SplitAndTrimLine();

                var mgStr = parts[0];
                if (mgStr != _miniGame.ToString())
                {
                    continue;
                }

                switch (GameMain.CurrentHero)
                {
                    case HeroTypes.Kesha:
                        _animationStopDelay = float.Parse(parts[1]);
                        break;
                    case HeroTypes.Clod:
                        _animationStopDelay = float.Parse(parts[2]);
                        break;
                    case HeroTypes.Fox:
                        _animationStopDelay = float.Parse(parts[3]);
                        break;
                }

                break;
            }

        }

    }

    // Update is called once per frame
    void Update()
    {
        // Refreshed before the play-mode check, so bounds stay current in the editor too.
        _dustBounds = _dustSprite.CalculateBounds(transform.root);
        if (!Application.isPlaying) return;
        var areAnyTouches = InputController.Touches.Any();

        // Touches that press the back button do not erase.
        var dragClicked = areAnyTouches && !UiController.IsGoBackButtonPressed;
        if (dragClicked)
        {
            // A pending idle switch from an earlier release is cancelled so it cannot fire
            // mid-erase.
            CancelInvoke("CancelAnimation");
            _animator.SetBool("IsIdle", false);
        }
        else
            Invoke("CancelAnimation", _animationStopDelay);
        if (dragClicked)
        {
            if (!_eraseEffect.isPlaying)
                _eraseEffect.Play();
        }
        else
        {
            _eraseEffect.Stop();
            return;
        }

        var touch = InputController.Touches.First();
        var maxBound = Camera.main.WorldToScreenPoint(DustBounds.max);
        var minBound = Camera.main.WorldToScreenPoint(DustBounds.min);
        // Half the eraser size is kept clear at each edge. With screen x from 100 to 500 and width
        // 40, x runs 120 to 480, and a touch at 480 gives xNorm 1.
        float minXBound = minBound.x + _eraserPrefab.width / 2f;
        float maxXBound = maxBound.x - _eraserPrefab.width / 2f;

        float minYBound = minBound.y + _eraserPrefab.height / 2f;
        float maxYBound = maxBound.y - _eraserPrefab.height / 2f;

        var clampedX = Mathf.Clamp(touch.Position.x, minXBound, maxXBound);
        var clampedY = Mathf.Clamp(touch.Position.y, minYBound, maxYBound);

        var xNorm = (clampedX - minXBound) / (maxXBound - minXBound);
        var yNorm = (clampedY - minYBound) / (maxYBound - minYBound);

        // The normalised position is spread over all the cells, the far edge kept in the last one.
        // With 3 columns, xNorm 0.9 → cell 2.
        var xCell = Mathf.Min((int)(xNorm * ColumnsCount), ColumnsCount - 1);
        var yCell = Mathf.Min((int)(yNorm * RowsCount), RowsCount - 1);

        // Cells are counted column by column: with 3 rows, xCell 2 and yCell 1 give 1 + 3 × 2 = 7.
        var index = yCell + RowsCount * xCell;

        if (Grid[index])
        {
            Grid[index] = false;
            // The remaining count is taken after this cell is cleared. With 9 cells and 0.8, the
            // game finishes when fewer than 1.8, that is 1 or 0, remain.
            var dustCount = Grid.Count(b => b);
            var dustCountNorm = dustCount / (float)(RowsCount * ColumnsCount);
            if (dustCountNorm < 1 - _completeValueNorm)
            {
                Finished();
            }

            // Width 10 with margin 1 over 3 columns gives cells of 8/3 each.
            var spriteWidth = (DustBounds.size.x - ErazeSpriteSize.x * 2) / _columnsCount;
            var spriteHeight = (DustBounds.size.y - ErazeSpriteSize.y * 2) / _rowsCount;

            // The sprite lands on the cell's centre, measured from the trimmed corner.
            var pos = DustBounds.min + (Vector3)ErazeSpriteSize + new Vector3(xCell * spriteWidth + spriteWidth / 2,
                yCell * spriteHeight + spriteHeight / 2);

            var clone = NGUITools.AddChild(gameObject, _eraserPrefab.gameObject);
            clone.transform.position = pos;
            // Local z is set to 0 after placing in world space.
            clone.transform.localPosition = new Vector3(clone.transform.localPosition.x, clone.transform.localPosition.y, 0);

        }
        if (Character != null)
            Character.transform.position = Camera3d.ScreenToWorldPoint(new Vector3(clampedX, clampedY, Camera3d.transform.position.z));

    }

    private void CancelAnimation()
    {
        _animator.SetBool("IsIdle", true);
    }

    /// <summary>
    /// Disables this component so Update stops, then stops the effect, turns the animator idle
    /// after the delay, disables the animation controller, marks the minigame inactive, hides the
    /// back button, fades the draw area and calls Done.
    /// </summary>
    void Finished()
    {
        this.enabled = false;
        _eraseEffect.Stop();
        Invoke("CancelAnimation", _animationStopDelay);
        Character.GetComponentInChildren<BaseAnimationController>().Disable();
        BearsConfig.ActivedMiniGame(_miniGame, false);
        UiController.HideBackButton();
        _drawAreaAlpha.PlayForward();
        Done();
    }

    /// <summary>
    /// In the editor only, selecting the object refreshes the dust bounds.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        if (Application.isPlaying) return;

        _dustBounds = _dustSprite.CalculateBounds(transform.root);
    }
}
