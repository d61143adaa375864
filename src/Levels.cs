/*
 * Holds a fixed table of 30 levels, indexed from 0, and gives bounds-checked access to it.
 * GameController uses time as the round length in seconds and diff in the on-screen difficulty
 * text, and passes the whole entry to the spawner.
 */
using UnityEngine;

public class Levels {
	
	private LevelInfo[] level = new LevelInfo[] {
		new LevelInfo (1, 0.002, 0.70, 0, 10, 2),
		new LevelInfo (2, 0.0022, 0.63, 5, 10, 9),
		new LevelInfo (3, 0.0024, 0.567, 6, 15, 16),
		new LevelInfo (4, 0.0027, 0.511, 7, 15, 23),
		new LevelInfo (5, 0.0030, 0.460, 8, 15, 30),
		new LevelInfo (6, 0.0032, 0.428, 9, 20, 37),
		new LevelInfo (7, 0.0034, 0.399, 10, 20, 44),
		new LevelInfo (8, 0.0036, 0.372, 11, 20, 51),
		new LevelInfo (9, 0.0038, 0.346, 12, 20, 58),
		new LevelInfo (10, 0.0040, 0.322, 13, 25, 65),
		
		new LevelInfo (11, 0.0042, 0.300, 14, 25, 72),
		new LevelInfo (12, 0.0045, 0.279, 15, 25, 79),
		new LevelInfo (13, 0.0048, 0.260, 15, 25, 86),
		new LevelInfo (14, 0.0051, 0.242, 15, 25, 93),
		new LevelInfo (15, 0.0054, 0.226, 15, 30, 100),
		new LevelInfo (16, 0.0056, 0.22, 15, 30, 107),
		new LevelInfo (17, 0.0058, 0.214, 15, 30, 114),
		new LevelInfo (18, 0.006, 0.208, 15, 30, 121),
		new LevelInfo (19, 0.0062, 0.202, 15, 30, 128),
		new LevelInfo (20, 0.0064, 0.2, 15, 30, 135),
		
		new LevelInfo (21, 0.0066, 0.2, 15, 30, 142),
		new LevelInfo (22, 0.0068, 0.2, 15, 30, 149),
		new LevelInfo (23, 0.0070, 0.2, 15, 30, 156),
		new LevelInfo (24, 0.0071, 0.2, 15, 30, 163),
		new LevelInfo (25, 0.0072, 0.2, 15, 30, 170),
		new LevelInfo (26, 0.0073, 0.2, 15, 30, 177),
		new LevelInfo (27, 0.0074, 0.2, 15, 30, 184),
		new LevelInfo (28, 0.0075, 0.2, 15, 30, 191),
		new LevelInfo (29, 0.0076, 0.2, 15, 30, 198),
		new LevelInfo (30, 0.0077, 0.2, 15, 30, 205)
	};
	
	public class LevelInfo {
		
		public int number;
		public int diff;
		public float speed;
		public float interval;
		public float spaceman;
		public float time;
		
		/// <summary>
		/// The argument order differs from the field order: diff comes last. number is 1-based
		/// while table indices start at 0.
		/// </summary>
		public LevelInfo(int number, double speed, double interval, double spaceman, double time, int diff) {
			this.number = number;
			this.speed = (float)speed;
			this.interval = (float)interval;
			this.spaceman = (float)spaceman;
			this.time = (float)time;
			this.diff = diff;
		}
	}
	
	public LevelInfo GetLevel(int i) {
    	// Out-of-range indices return null; StartGame checks HasLevel before calling this.
    	if ((i >= 0) && (i < level.Length)) {
    		return level[i];
    	} 
		return null;
    }
    
    public int Count() {
    	return level.Length;
    }
	
	public bool HasLevel(int i) {
		Debug.Log ("HasLevel:"+i+". level.Length=" + level.Length);
		if ((i >= 0) && (i < level.Length)) {
			return true;
		}
		return false;
	}
}
