/*
 * Holds the fixed table of tutorial steps and looks one up by package, level and step. A lookup
 * returns the first entry whose three keys all match, so a duplicate key would hide any later
 * entry. For package 1, levels 10, 11 and 12 return nothing once the saved record marks the
 * matching feature unlocked. The popup handler reads each entry's message, arrow, finger, mask and
 * background settings to build its display.
 */
using UnityEngine;

public class TutorialInfo
{

	/// <summary>
	/// Arguments follow the constructor order: package, level, step, message, arrow type,
	/// direction, finger, direction marker, points, mask, mask size, show background and background
	/// y offset. Levels 4 and 20 of package 1 each have two steps.
	/// </summary>
	public static Tutorial[] tutorials = 
	{
		new Tutorial (1, 1, 2, "Collect the bubbles to win!", "mission", ArrowDirection.None, false, false, null, true, new Vector2 (4f, 3f), true, -4.0f), 
		new Tutorial (1, 3, 1, "Clear the level before all of your moves are consumed!", "shooter", ArrowDirection.Down, false, false, null, true, new Vector2 (3f, 3f), true, -4.0f), 
		new Tutorial (1, 4, 1, "Tap bubble box to switch bubbles!", "shooter", ArrowDirection.Down, false, false, null, true, new Vector2 (3f, 3f), true, -4.0f), 
		new Tutorial (1, 4, 2, "Be careful! On the next turn, new bubbles will fly in the board!", "warning", ArrowDirection.None, false, false, null, true, new Vector2 (5f, 5f), true, -4.0f),
		new Tutorial (1, 6, 1, "Clear all bubbles to get a carrot!", "point", ArrowDirection.None, false, false, new Point[1]{ new Point(12, 12) }, true, new Vector2 (4, 4), true, 0.0f),
		
		new Tutorial (1, 10, 1, "Super Guide gives you more precise aiming!", "SuperGuide", ArrowDirection.Down, false, false, null, true, new Vector2 (2.5f, 2.5f), true, -4.0f),
		new Tutorial (1, 11, 1, "Rainbow Bubbles can be matched with any color of bubbles.", "Rainbow", ArrowDirection.Down, false, false, null, true, new Vector2 (2.5f, 2.5f), true, -4.0f),
		new Tutorial (1, 12, 1, "Bomb Bubble can blow up two rows of bubbles around it.", "Bomb", ArrowDirection.Down, false, false, null, true, new Vector2 (2.5f, 2.5f), true, 0.0f),

		new Tutorial (1, 20, 1, "Clear all bubbles to defeat Debby!", "point", ArrowDirection.None, false, false, new Point[]{ new Point(12,12) }, true, new Vector2(3, 3), true, -9.0f),
		new Tutorial (1, 20, 2, "Hit or pop bubbles around the Debby Bubble to destroy them!", "point", ArrowDirection.None, false, false, new Point[]{ new Point(12,12) }, false, new Vector2(4, 4), false, 0.0f),
		
		new Tutorial (2, 1, 1, "Hit or pop bubbles around a Frozen Bubble to break its ice layer!", "point", ArrowDirection.Up, false, false, new Point[]{ 
			new Point(14, 17), new Point(9, 7), new Point(10, 7), new Point(11, 7), new Point(12, 7), new Point(13, 7), new Point(14, 7),
			new Point(8, 10), new Point(11, 10), new Point(12, 10), new Point(13, 10), new Point(16, 10),
			new Point(7, 11), new Point(10, 11), new Point(13, 11), new Point(16, 11),
			new Point(7, 12), new Point(10, 12), new Point(14, 12), new Point(17, 12),
			new Point(7, 13), new Point(10, 13), new Point(13, 13), new Point(16, 13),
			new Point(8, 14), new Point(11, 14), new Point(12, 14), new Point(13, 14), new Point(16, 14),
			new Point(9, 17), new Point(10, 17), new Point(11, 17), new Point(12, 17), new Point(13, 17) }
			, true, new Vector2(1, 1), true, 0.0f),

		new Tutorial (4, 1, 1, "Rocks are unbreakable so pop Bubbles to drop the rocks!", "point", ArrowDirection.Up, false, false, new Point[]{
			new Point(14, 16), new Point(15, 16), new Point(9, 16), new Point(10, 16), new Point(16, 12),	new Point(8, 12), 
			new Point(9, 8), new Point(10, 8),  new Point(14, 8),  new Point(15, 8)
		}, true, new Vector2(1, 1), true, 0.5f),
	};
	
	public static Tutorial GetTutorial(int _package, int _level, int _step)
	{
		Tutorial[] list = tutorials;
		int index = System.Array.FindIndex<Tutorial>(list, (Tutorial item) => {
			return item.package == _package && item.level == _level && item.step == _step;
		});

		// A miss returns null; for example, GetTutorial(1, 5, 1) finds no entry, while
		// GetTutorial(1, 4, 2) returns the board warning.
		if (index >= 0)
		{
			if (_package == 1)
			{
				// Only package 1 is filtered, so an unlock flag never hides a tutorial in another
				// package. For example, GetTutorial(1, 10, 1) is null once isUnlockSuperGuide is
				// set.
				if (_level == 10 && DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockSuperGuide)
					return null;

				if (_level == 11 && DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockRainbow)
					return null;

				if (_level == 12 && DataContainer<Data.Root>.Data.tutorialdata.record.isUnlockBomb)
					return null;
			}
			return list[index];

		}
		return null;
	}

	public class Tutorial
	{
		public int          package;
		public int          level;
		public int          step;
		public string       message = string.Empty;

		/// <summary>
		/// Any value other than "none" makes the popup place an arrow at the first target, turned
		/// by arrowDirection; a direction of None still hides it. Every table entry sets a type
		/// other than "none".
		/// </summary>
		public string       arrowType="none";
		public ArrowDirection arrowDirection = ArrowDirection.None;
		public bool         isFinger;
		public bool         isDirection;
		public Point[]      point;

		public bool         isMask;
		/// <summary>
		/// The popup uses this as the x and y scale of each circular mask when isMask is set.
		/// </summary>
		public Vector2      maskSize = new Vector2(1,1);
		/// <summary>
		/// When false, the popup hides its background and OK button and closes on any mouse press.
		/// </summary>
		public bool         isShowBg = true;
		/// <summary>
		/// Added to the popup's base y of -3.5 for the message box; for example, -4.0 puts it at
		/// -7.5.
		/// </summary>
		public float        bgOffSetY;

		public Tutorial ( int _package, int _level, int _step, string _message, string _arrowType, 
			ArrowDirection _arrowDirection, bool _isFinger, bool _isDirection, Point[] _point, 
			bool _isMask, Vector2 _maskSize, bool _isShowBg, float _bgOffSetY)
		{
			this.package          = _package ;
			this.level            = _level ;            // 1 부터 시작해야 한다.
			this.step             = _step ;             // 1 부터 시작해야 한다.
			this.message          = _message ;          // 튜토리얼 메시지
			this.arrowType        = _arrowType ;
			this.arrowDirection   = _arrowDirection ;
			this.isFinger         = _isFinger ;
			this.isDirection      = _isDirection ;
			this.point            = _point ;
			this.isMask           = _isMask ;
			this.maskSize         = _maskSize ;
			this.isShowBg         = _isShowBg ;
			this.bgOffSetY        = _bgOffSetY ;
		}
	}

}
