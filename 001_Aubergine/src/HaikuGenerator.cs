/*
 * Builds three-line haiku from pieces in the inspector. Pieces are chained by group number: a
 * second line must have a prevGroup equal to the chosen first line's haikuGroup, and a third line
 * must match the second the same way. Each line avoids repeating the previous haiku's line at the
 * same position. The getters return the last result without making a new one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HaikuGenerator : MonoBehaviour {

	[Serializable]
	public class HaikuPiece {
		/// <summary>
		/// haikuGroup is the group a piece belongs to; prevGroup names the group of the line it may
		/// follow.
		/// </summary>
		public int haikuGroup;
		public int prevGroup;
		public string text = string.Empty;
	}

	private RNG random;

	public List<HaikuPiece> firstLines;
	public List<HaikuPiece> secondLines;
	public List<HaikuPiece> thirdLines;

	string first = string.Empty;
	string middle = string.Empty;
	string last = string.Empty;

	string prev1 = string.Empty;
	string prev2 = string.Empty;
	string prev3 = string.Empty;

	void Awake(){
		// Seeded from the current time's ticks.
		random = new RNG ((int)DateTime.Now.Ticks);
	}

	public string GetHaiku(){
		CreateHaiku ();
		return first + "\n" + middle + "\n" + last;
	}

	public string GetFirst(){
		return first;
	}

	public string GetMiddle(){
		return middle;
	}

	public string GetLast(){
		return last;
	}

	public void CreateHaiku(){
		// If any list is empty, nothing changes and the previous lines, empty at first, are kept.
		if (firstLines.Count == 0 || secondLines.Count == 0 || thirdLines.Count == 0) {
			return;
		}

		prev1 = first;
		prev2 = middle;
		prev3 = last;

		int firstint = random.Range(0, firstLines.Count-1);

		// A pick equal to the last text moves to the next index, wrapping: with 3 candidates,
		// index 2 becomes 0.
		if (prev1 == firstLines[firstint].text) {
			firstint = (firstint + 1 == firstLines.Count) ? 0 : firstint + 1;
		}

		// Only pieces chained to the chosen first line are candidates.
		List<HaikuPiece> secondPieces = secondLines.FindAll(h => h.prevGroup == firstLines[firstint].haikuGroup);

		int secondint = random.Range (0, secondPieces.Count-1);

		if (prev2 == secondPieces[secondint].text) {
			secondint = (secondint + 1 == secondPieces.Count) ? 0 : secondint + 1;
		}

		List<HaikuPiece> thirdPieces = thirdLines.FindAll(h => h.prevGroup == secondPieces[secondint].haikuGroup);

		int thirdint = random.Range (0, thirdPieces.Count-1);

		if (prev3 == thirdPieces[thirdint].text) {
			thirdint = (thirdint + 1 == thirdPieces.Count) ? 0 : thirdint + 1;
		}

		first = firstLines[firstint].text;
		middle = secondPieces[secondint].text;
		last = thirdPieces [thirdint].text;
	}

}
