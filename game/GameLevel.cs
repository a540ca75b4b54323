/*
 * Builds level descriptions from compact text codes. A code is split into header values (starting
 * gold and three unit limits) and a list of timed waves, and each wave holds a melee list and a
 * range list of enemy entries. The static factories pick a code from the current set, the classic
 * set or the fixed tutorial code, and all of them hand it to one shared parser, which also tallies
 * the level's enemy count. Callers read the limits through properties and fetch waves one at a
 * time through GetWave, which returns a copy so the parsed level is not changed by what the caller
 * does with it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameLevel {
	private int maxJob;
	private int maxBarrack;
	private int maxMelee;
	private int startingGold;
	/// <summary>
	/// Filled once by the parser in code order, with index 0 as the first wave. Its length also
	/// counts waves whose groups are both empty.
	/// </summary>
	private Wave[] waves;
	/// <summary>
	/// Sum of the declared group totals (the number before each '@'), not of the per-type counts
	/// after each '|'. A group with total 0 adds nothing.
	/// </summary>
	private int totalEnemies;

	/// <summary>
	/// Private, so instances only come from the factory methods, and those always set waves before
	/// returning; NumberWaves and GetWave rely on that.
	/// </summary>
	private GameLevel() {
	}
	
	/// <summary>
	/// These separator arrays are shared by every Split call in the parser. '#' splits a level into
	/// its header and waves, '?' splits a wave into its delay and groups, '@' splits a group into
	/// its total and entries, and '|' splits an entry into enemy id and count.
	/// </summary>
	private static readonly char[] levelSeparator = { '#' };
	private static readonly char[] waveSeparator = { '?' };
	private static readonly char[] typeSeparator = { '@' };
	private static readonly char[] countSeparator = { '|' };
	
	internal int MaxJob {       get {       return maxJob;      }    }
	internal int MaxBarrack {    get {    return maxBarrack;   }  }
	internal int MaxMelee {        get {        return maxMelee;        }    }
	internal int NumberWaves {        get {        return waves.Length;        }    }
    internal int TotalEnemies { get { return totalEnemies; } }
	
	/// <summary>
	/// idx is zero-based, so the code marked 1 is index 0. An idx outside 0 to 14 makes the array
	/// access throw IndexOutOfRangeException.
	/// </summary>
	internal static GameLevel GetLevel(int idx) {
		string line = stringLevels[idx];
		return GetLevel(line);
	}

	
	
	/// <summary>
	/// Tutorial code with 750 gold and limits 6, 20 and 5. Its first three waves hold enemies:
	/// melee at delay 0, melee at 35, then range at 35. The rest are '35?0?0' fields whose groups
	/// are both 0, so they add to NumberWaves but add no entries and nothing to TotalEnemies.
	/// </summary>
	internal static GameLevel GetLevelTutorial() {
		string line = "750#6#20#5#0?3@1|3?0#35?13@1|3@6|3@11|5@16|3?0#35?0?15@2|5@3|5@7|5#35?0?0#35?0?0#35?0?0#35?0?0#35?0?0#35?0?0#35?0?0#35?0?0#35?0?0";
		return GetLevel(line);
	}
	
	/// <summary>
	/// Current level set, one code per level in order. Each code reads
	/// gold#maxJob#maxBarrack#maxMelee#wave#wave..., each wave reads delay?melee?range, and a group
	/// is either 0 or total@id|count@id|count...
	/// </summary>
	private static readonly string[] stringLevels = {
				// 1
				"750#2#2#2#0?2@1|2?0#35?3@1|3?0#35?3@1|3?1@2|1#45?5@1|5?1@2|1#45?10@1|10?2@2|2",
				// 2
				"850#2#4#3#0?3@1|3?0#35?3@1|3?2@2|2#35?3@1|3?2@3|2#45?1@6|1?0#35?4@1|3@6|1?1@2|1#45?4@1|3@6|1?1@3|1#45?0?4@2|2@3|2#35?3@6|3?0#35?5@1|5?3@3|3#45?7@1|5@6|2?4@3|2@2|2",
				// 3
				"850#4#4#3#0?0?5@2|5#35?0?7@7|3@2|4#35?15@1|10@6|5?0#35?10@1|10?5@7|5#35?8@6|8?5@7|5#45?5@1|5?8@3|8#45?3@6|3?8@3|8#45?10@1|10?6@3|3@2|3#50?10@6|10?6@3|3@2|3#50?15@6|10@1|5?6@7|6",
				// 4
				"1000#4#4#4#0?10@1|6@6|4?0#35?10@1|10?6@2|6#45?16@11|6@1|10?0#45?10@1|10?12@2|6@7|6#45?10@6|10?14@3|10@7|4#50?20@11|20?0#45?40@11|10@6|10?0#55?16@11|16?12@2|6@3|6#55?10@6|10?12@7|12#45?40@11|20@1|10?12@2|6@3|6",

				// 5
				"1100#5#6#4#0?7@1|5@11|2?0#35?10@4|10?0#35?10@4|5@6|5?3@2|3#45?8@1|5@6|3?6@2|3@7|3#45?0?8@12|8#45?10@6|5@11|5?3@2|3#55?15@11|10@4|5?5@12|5#55?15@6|15?0#45?20@11|10@1|10?8@7|8#55?5@11|5?8@3|8#45?10@4|5@11|5?0#60?5@6|5?8@12|3@3|5#55?10@4|5@11|5?8@3|5@7|3#55?25@11|25?0#45?20@11|10@4|10?10@12|5@3|5",
				// 6
				"1500#5#7#4#0?15@11|15?0#35?20@1|10@4|10?10@2|5@3|5#50?20@16|20?0#35?0?32@3|8@2|8@7|8@12|8#50?20@9|20?0#45?40@6|10@16|10@11|10@1|10?0#55?20@9|10@4|10?5@12|5#55?30@16|15@9|15?0#45?0?15@7|5@12|5@2|5#35?10@6|10?10@3|10#45?25@4|10@16|5@11|10?0#45?0?25@12|5@3|15@7|5#45?30@4|15@9|15?0#45?40@11|20@16|20?0#45?20@9|10@16|10?20@12|10@3|10",
				// 7	 
				"2000#5#10#5#0?40@1|10@6|10@11|10@16|10?0#35?10@4|10?20@2|10@3|10#35?25@5|25?0#40?20@6|10@9|10?10@7|10#40?25@10|25?0#45?20@16|10@11|10?10@12|10#45?30@9|10@4|10@10|10?0#35?0?30@2|10@7|10@12|10#45?20@5|10@16|10?10@7|10#35?30@10|15@11|15?0#35?40@5|20@10|20?0#45?0?35@12|10@3|15@7|10#45?40@4|10@5|10@9|10@10|10?0#45?45@11|15@16|15@5|15?0#45?30@10|10@5|10@16|10?10@12|10",
				// 8
				"2250#6#14#5#0?30@1|10@4|10@5|10?0#35?30@6|10@9|10@10|10?0#35?0?25@13|25#40?20@11|10@16|10?10@12|10#40?25@18|25?0#45?0?40@12|10@13|10@2|10@3|10#45?40@9|20@10|20?0#35?10@5|10?20@3|10@13|10#40?20@10|10@9|10?10@13|10#35?40@16|20@18|20?0#35?0?40@12|20@13|20#45?35@9|10@4|10@5|15?0#45?30@4|10@10|10@18|10?10@13|10#45?60@11|15@16|15@9|15@4|15?0#45?20@10|10@18|10?20@12|10@13|10",
				// 9
				"2500#6#20#5#0?30@4|10@9|10@11|10?0#35?0?32@12|8@13|8@2|8@3|8#35?0?20@8|20#35?30@16|15@18|15?0#40?25@17|25?0#45?10@11|10?20@12|10@13|10#35?25@14|25?0#35?30@16|10@18|10@17|10?0#40?20@11|10@14|10?20@12|10@13|10#35?20@9|10@10|10?20@7|10@8|10#35?40@4|20@5|20?40@2|20@3|20#45?35@4|10@9|10@14|15?0#45?30@18|10@10|10@5|10?10@12|10#45?0?45@8|15@13|15@3|15#35?0?30@6|10@12|10@2|10#35?30@4|10@11|10@18|10?10@8|10#45?20@4|10@9|10?10@14|10#40?40@18|10@14|10@10|10@5|10?0#40?20@11|20?20@8|10@2|10#35?20@14|10@17|10?20@8|10@3|10",
				// 10
				"3000#6#20#5#0?70@1|35@16|35?0#45?70@6|35@11|35?0#35?0?45@2|15@7|15@12|15#40?0?45@3|15@8|15@13|15#40?75@17|25@18|25@14|25?0#45?70@11|35@10|35?0#35?50@4|25@5|25?15@12|15#35?50@14|25@4|25?15@13|15#40?50@10|25@18|25?35@2|25@13|10#35?80@5|20@10|20@14|20@16|20?0#35?40@4|20@17|20?40@8|20@12|20#45?20@18|20?60@2|20@7|20@13|20#45?60@10|20@18|20@14|20?20@3|20#45?80@4|20@11|20@17|20@14|20?0#35?20@18|20?60@2|20@12|20@8|20#35?40@14|20@18|20?40@4|20@8|20#35?0?50@8|25@12|25#35?80@18|20@14|20@10|20@5|20?0#40?40@5|20@17|20?40@8|20@12|20#35?40@14|20@17|20?40@8|20@3|20#35?40@11|20@14|20?40@8|20@12|20#40?100@4|25@5|25@17|25@18|25?0#35?60@11|30@18|30?30@12|30#35?100@10|25@17|25@14|25@4|25?0#35?0?0",
				
				// 11
				"3500#6#16#5#0?70@6|35@16|35?0#45?50@15|50?0#35?30@14|30?30@2|30#40?30@17|30?30@8|30#40?60@11|20@14|20@15|20?40@12|20@13|20#45?70@11|35@10|35?0#35?50@4|25@17|25?15@12|15#35?50@14|25@4|25?15@8|15#40?75@5|25@18|25@15|25?0#35?80@4|20@10|20@14|20@17|20?0#35?40@4|20@17|20?40@8|20@12|20#45?20@18|20?60@2|20@7|20@13|20#45?60@10|20@18|20@14|20?20@3|20#45?80@4|20@11|20@17|20@15|20?0#35?20@18|20?60@2|20@12|20@8|20#35?60@5|20@14|20@18|20?20@8|20#35?50@15|25@10|25?50@8|25@12|25#35?100@18|25@14|25@10|25@5|25?0#40?50@5|25@17|25?50@8|25@12|25#35?50@15|25@17|25?50@8|25@3|25#35?50@11|25@14|25?50@8|25@12|25#40?120@14|30@15|30@17|30@18|30?0#35?90@11|30@18|30@4|30?30@12|30#35?120@10|30@17|30@14|30@4|30?0#35?90@15|30@18|30@10|30?60@8|30@5|30",
				// 12
				"3750#6#16#5#0?70@15|35@16|35?0#45?70@4|35@10|35?0#35?0?60@2|30@12|30#40?30@5|30?30@8|30#40?75@9|25@14|25@17|25?0#45?70@15|35@10|35?0#35?25@17|25?40@4|25@12|15#35?40@4|40?40@8|40#40?75@10|25@18|25@15|25?0#35?90@5|25@10|25@14|20@17|20?0#35?25@17|25?65@2|20@8|20@12|25#45?50@15|25@18|25?50@2|25@7|25#45?75@10|25@18|25@14|25?25@3|25#45?100@4|25@11|25@17|25@15|25?0#35?50@9|25@18|25?50@12|25@8|25#35?75@15|25@14|25@18|25?25@8|25#35?50@15|25@10|25?50@8|25@12|25#35?75@17|25@18|25@16|25?25@12|25#40?75@10|25@9|25@15|25?25@8|25#35?105@10|35@15|35@17|35?25@3|25#35?70@14|35@15|35?70@8|35@12|35#40?140@14|35@15|35@17|35@18|35?0#35?105@11|35@18|35@4|35?35@12|35#35?140@10|35@17|35@14|35@4|35?0#35?0?0",
				// 13
				"3500#6#12#5#0?70@11|35@6|35?0#45?50@19|50?0#35?30@14|30?30@3|30#40?60@14|30@17|30?0#40?80@16|20@17|20@18|20@19|20?0#45?70@11|35@10|35?15@12|15#35?50@5|25@17|25?15@12|15#35?75@14|25@19|25@10|25?0#40?50@18|25@19|25?25@2|25#35?60@4|20@14|20@17|20?20@12|20#35?50@4|25@19|25?50@8|25@12|25#45?50@4|25@18|25?50@7|25@13|25#45?75@10|25@18|25@14|25?25@3|25#45?75@4|25@17|25@14|25?25@8|25#35?25@19|25?75@2|25@12|25@8|25#35?75@5|25@14|25@17|25?25@8|25#35?50@17|25@19|25?50@8|25@12|25#35?75@18|25@10|25@5|25?25@12|25#40?50@5|25@19|25?50@8|25@12|25#35?50@14|25@17|25?50@8|25@3|25#35?50@11|25@14|25?50@8|25@12|25#40?120@14|30@19|30@17|30@18|30?0#35?90@11|30@18|30@4|30?30@12|30#35?120@10|30@17|30@14|30@4|30?0#35?90@19|30@18|30@10|30?60@8|30@5|30",
				// 14
				"3500#6#12#5#0?50@19|50?0#45?50@20|50?0#35?30@14|30?30@3|30#40?30@17|30?30@12|30#40?75@16|15@17|15@18|15@19|15@20|15?0#45?70@20|35@19|35?15@12|15#35?70@19|35@17|35?15@12|15#35?75@14|25@19|25@20|25?0#40?25@18|25?50@2|25@8|25#35?60@19|20@20|20@17|20?20@12|20#35?50@4|25@19|25?50@8|25@12|25#45?50@19|25@18|25?50@7|25@13|25#45?75@10|25@18|25@14|25?25@3|25#45?75@20|25@17|25@14|25?25@8|25#35?25@20|25?75@2|25@12|25@8|25#35?75@5|25@14|25@17|25?25@8|25#35?50@20|25@19|25?50@8|25@12|25#35?50@18|25@10|25?50@12|25@3|25#40?50@5|25@19|25?50@8|25@12|25#35?50@14|25@20|25?50@8|25@3|25#35?50@11|25@14|25?50@8|25@12|25#40?120@14|30@19|30@17|30@20|30?0#35?90@11|30@19|30@4|30?30@12|30#35?120@10|30@17|30@14|30@4|30?0#35?90@19|30@20|30@10|30?60@8|30@5|30",
				// 15
				"3750#6#12#5#0?50@19|25@20|25?0#45?0?50@2|25@3|25#35?60@20|30@14|30?0#40?0?60@12|30@13|30#40?75@16|15@17|15@18|15@19|15@20|15?0#45?70@20|35@19|35?15@12|15#35?35@19|35?50@8|35@7|15#35?75@9|25@19|25@20|25?0#40?50@5|25@18|25?25@8|25#35?75@19|25@20|25@17|25?25@12|25#35?50@4|25@19|25?50@8|25@12|25#45?50@19|25@18|25?50@7|25@13|25#45?75@10|25@20|25@14|25?25@3|25#45?75@20|25@17|25@14|25?25@8|25#35?50@4|25@20|25?50@12|25@8|25#35?90@5|30@14|30@17|30?30@8|30#35?60@20|30@19|30?60@8|30@12|30#35?60@18|30@14|30?60@12|30@3|30#40?60@5|30@19|30?60@8|30@12|30#35?60@14|30@20|30?60@8|30@2|30#35?60@11|30@14|30?60@8|30@12|30#40?140@14|35@19|35@18|35@20|35?0#35?70@19|35@4|35?70@12|35@8|35#35?105@10|35@14|35@4|35?35@3|35#35?0?0"
			};
	
	/// <summary>
	/// Parses one level code: the header fields become the gold and limits, and every later '#'
	/// field becomes one Wave. For example, level 1's first wave field '0?2@1|2?0' gives delay 0;
	/// its first group '2@1|2' has total 2 and one entry, id 1 with count 2, which is stored in
	/// melees as enemy 0; its second group '0' is skipped. A non-numeric or missing part makes
	/// int.Parse or an index throw, so codes must follow the format exactly.
	/// </summary>
	private static GameLevel GetLevel(string stringLevel) {
		GameLevel gl = new GameLevel();
		
		string[] stringWaves = stringLevel.Split(levelSeparator);
		gl.startingGold = int.Parse(stringWaves[0]);
		gl.maxJob = int.Parse(stringWaves[1]);
		gl.maxBarrack = int.Parse(stringWaves[2]);
		gl.maxMelee = int.Parse(stringWaves[3]);
		
		// The first four fields are header values, so the wave count is the field count minus
		// four.
		Wave[] ws = new Wave[stringWaves.Length-4];

		for (int i=4; i<stringWaves.Length; ++i) {
			int idx = i-4;
			
			string[] stringParts = stringWaves[i].Split(waveSeparator);
			int delayBefore = int.Parse(stringParts[0]);
			ws[idx] = new Wave(delayBefore);
			
			for (int j=1; j<stringParts.Length; ++j) {
				string[] stringPart = stringParts[j].Split(typeSeparator);
				
				int total = int.Parse(stringPart[0]);
				// A group with a total of 0 or less is skipped whole: its entries are never read,
				// and it adds to neither list nor the total.
				if (total <= 0) {
                    continue;
                }
					
				// Group position picks the list. The first group after the delay goes to melees;
				// the second, and any later group, goes to ranges.
				List<WaveEnemy> list = (j > 1) ? ws[idx].ranges : ws[idx].melees;

                // Counted from the declared total rather than from the entry counts that follow
                // it.
                gl.totalEnemies += total;
				
				for (int k=1; k<stringPart.Length; ++k) {
					string[] idAndCount = stringPart[k].Split(countSeparator);
					
					int id = int.Parse(idAndCount[0]);
					int n = int.Parse(idAndCount[1]);
					// Ids in the codes start at 1 while enemy indices start at 0, so '11|5'
					// becomes enemy 10 with count 5, and its name is taken from AlmanacMenu for
					// that index.
					int enemy = id-1;
					list.Add(new WaveEnemy(enemy, AlmanacMenu.GetEnemyName(enemy), n));
				}
			}
		}
		
		gl.waves = ws;
		
		return gl;
	}	
	
	private static void Log(string s) {
		Debug.Log(s);
	}
	
	/// <summary>
	/// One wave: the delay read before it and two lists of enemy types with counts, filled by the
	/// parser.
	/// </summary>
	internal class Wave {
		internal readonly int delayBefore;
		internal readonly List<WaveEnemy> melees;
		internal readonly List<WaveEnemy> ranges;
		
		internal Wave(int delayBefore) {
			this.delayBefore = delayBefore;
			this.melees = new List<WaveEnemy>();
			this.ranges = new List<WaveEnemy>();
		}
		
		/// <summary>
		/// Copy constructor used by GetWave. The lists are new, so adding or removing entries on
		/// the copy leaves the parsed level intact. WaveEnemy is a struct, so each entry is copied
		/// by value as well.
		/// </summary>
		internal Wave(Wave w) {
			this.delayBefore = w.delayBefore;
			
			melees = new List<WaveEnemy>();
			foreach (WaveEnemy t in w.melees) {
				melees.Add(t);
			}
			
			ranges = new List<WaveEnemy>();
			foreach (WaveEnemy t in w.ranges) {
				ranges.Add(t);
			}
		}
	}
	
	/// <summary>
	/// One enemy type in a wave: its zero-based enemy index, its display name and how many of it
	/// the wave holds.
	/// </summary>
	internal struct WaveEnemy {
		internal int id;
		internal string name;
		internal int n;
	
		internal WaveEnemy(int id, string name, int n) {
			this.id = id;
			this.name = name;
			this.n = n;
		}
	}

	internal int StartingGold            {        get {        return startingGold;        }    }
	/// <summary>
	/// Returns a fresh copy of wave i. Any index outside 0 to NumberWaves-1 gives null instead of
	/// an exception, so callers must check for null.
	/// </summary>
	internal Wave GetWave(int i) {		
		if (i < 0 || i >= waves.Length) {
			return null;
		} else {
			return new Wave(waves[i]);
		}
	}

	/// <summary>
	/// The classic set is a local array that hides the static field of the same name, so idx
	/// (zero-based, 0 to 9) indexes only these ten codes. The array is built again on every call,
	/// and the codes go through the same parser as the current set.
	/// </summary>
	internal static GameLevel GetClassicLevel(int idx) {
		string[] stringLevels = {
				// 1
				"750#2#2#2#0?3@1|3?0#35?3@1|3?2@2|1@3|1#35?3@1|3?4@2|2@3|2#45?5@1|5?5@2|5#45?5@1|5?5@3|5",
				// 2
				"850#2#4#3#0?4@1|4?0#35?5@1|5?3@2|3#35?8@1|8?3@3|3#45?2@6|2?0#35?5@1|4@6|1?2@2|2#45?5@1|3@6|2?4@3|4#45?0?6@2|3@3|3#35?5@6|5?0#35?5@1|5?5@3|5#45?8@1|5@6|3?6@3|3@2|3",
				// 3
				"850#4#4#3#0?0?5@2|5#35?0?7@7|3@2|4#35?15@1|10@6|5?0#35?10@1|10?5@7|5#35?8@6|8?5@7|5#45?5@1|5?8@3|8#45?3@6|3?8@3|8#45?10@1|10?6@3|3@2|3#50?10@6|10?6@3|3@2|3#50?15@6|10@1|5?6@7|6",
				// 4
				"1000#4#4#4#0?6@1|4@6|2?0#35?7@1|7?4@2|4#45?14@11|6@1|8?0#45?10@1|10?8@2|5@7|3#45?8@6|8?12@3|8@7|4#50?15@11|15?0#45?32@11|10@6|7?0#55?12@11|12?8@2|4@3|4#55?10@6|10?8@7|8#45?33@11|15@1|10?8@2|4@3|4",

				// 5
				"1200#5#6#4#0?9@1|5@11|4?0#35?8@4|8?0#35?14@4|6@6|8?6@2|6#45?12@1|8@6|4?8@2|4@7|4#45?0?8@12|8#45?24@6|8@11|6?4@2|4#55?18@11|10@4|8?6@12|6#55?15@6|15?0#45?20@11|10@1|10?8@7|8#55?10@11|10?12@3|12#45?24@4|6@11|6?0#60?10@6|10?16@12|6@3|10#55?16@4|8@11|8?12@3|6@7|6#55?25@11|25?0#45?20@11|10@4|10?12@12|6@3|6",
				// 6
				"1500#5#7#4#0?15@11|15?0#35?20@1|10@4|10?10@2|5@3|5#50?20@16|20?0#35?0?32@3|8@2|8@7|8@12|8#50?20@9|20?0#45?40@6|10@16|10@11|10@1|10?0#55?20@9|10@4|10?5@12|5#55?30@16|15@9|15?0#45?0?15@7|5@12|5@2|5#35?10@6|10?10@3|10#45?25@4|10@16|5@11|10?0#45?0?25@12|5@3|15@7|5#45?30@4|15@9|15?0#45?40@11|20@16|20?0#45?20@9|10@16|10?20@12|10@3|10",
				// 7	 
				"2000#5#10#5#0?32@1|8@16|8?0#35?8@4|8?16@2|8@3|8#35?20@5|20?0#40?16@6|8@9|8?8@7|8#40?20@10|20?0#45?16@16|8@11|8?8@12|8#45?24@9|8@10|8?0#35?0?24@2|8@12|8#45?16@5|8@16|8?8@7|8#35?24@10|12@11|12?0#35?30@5|15@10|15?0#45?0?28@12|8@7|8#45?32@4|8@10|8?0#45?36@11|12@5|12?0#45?30@10|10@16|10?10@12|10",
				
				// 8
				"2250#6#14#5#0?24@1|10@5|6?0#35?24@6|10@10|6?0#35?0?20@13|20#40?20@11|10@16|10?8@12|8#40?20@18|20?0#45?0?24@12|6@3|6#35?30@9|15@10|15?0#35?10@5|10?20@3|10@13|10#40?20@10|10@9|10?10@13|10#35?30@16|15@18|15?0#35?0?30@12|15@13|15#45?35@9|10@5|15?0#45?28@4|10@18|10?8@13|8#45?40@11|10@4|10?0#45?20@10|10@18|10?20@12|10@13|10",
		
				// 9
				"2500#6#20#5#0?24@4|8@11|8?0#35?0?32@12|8@3|8#35?0?20@8|20#35?30@16|15@18|15?0#40?20@17|20?0#45?8@11|8?16@12|8@13|8#35?20@14|20?0#35?24@16|8@17|8?0#40?16@11|8@14|8?16@12|8@13|8#35?16@9|8@10|8?16@7|8@8|8#35?20@4|10@5|10?20@2|10@3|10#35?35@4|10@14|15?0#45?30@18|10@5|10?10@12|10#45?0?45@8|15@3|15#35?10@1|10?20@12|10@2|10#35?24@4|8@18|8?8@8|8#45?18@14|10@17|8?10@7|10#40?36@18|10@5|10?0#40?20@11|20?20@8|10@2|10#35?20@14|10@17|10?20@8|10@3|10",
		
				// 10
				"3000#6#20#5#0?40@1|20@16|20?0#45?40@6|20@11|20?0#35?0?45@2|15@12|15#40?0?45@3|15@13|15#40?50@17|15@14|20?0#45?50@11|25@10|25?0#35?40@4|20@5|20?15@12|15#35?40@14|20@4|20?15@13|15#40?40@10|20@18|20?30@2|20@13|10#35?60@5|15@16|15?0#35?30@4|15@17|15?30@8|15@12|15#45?15@18|15?45@2|15@13|15#45?45@10|15@14|15?15@3|15#45?60@4|15@14|15?0#35?15@18|15?45@2|15@8|15#35?30@14|15@18|15?30@4|15@8|15#35?0?40@8|20@12|20#35?60@18|15@5|15?0#40?30@5|15@17|15?30@8|15@12|15#35?30@14|15@17|15?30@8|15@3|15#35?30@11|15@14|15?30@8|15@12|15#40?80@4|20@18|20?0#35?50@11|25@18|25?25@12|25#35?80@10|20@4|20?0#35?0?0"
			};

		string line = stringLevels[idx];
		return GetLevel(line);
	}
}
