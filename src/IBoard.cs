/*
 * Declares an internal interface for an object whose text can be set and read.
 */
using UnityEngine;

interface IBoard {
	void SetText(string str);
	string GetText();
}
