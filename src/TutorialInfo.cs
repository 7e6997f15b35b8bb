/*
 * Tutorial steps live in the shared table Tutorials.tutorials and are handed out once each.
 * Callers pass a number one lower than the step's num. TutorialInit clears the shown flags so
 * those steps can be handed out again.
 */
using Game;
using System.Collections.Generic;
using PriveLio.Data;

public class TutorialInfo {

	public class Tutorial
	{
		public int num;
		public int turn;
		public string message = string.Empty;
		public bool isFinger;
		public TouchType touchType;
		public TutorialType tutorialType;
		public float position; 
		public object obj;
		public bool isShow;

		public Tutorial(int _num, int _turn, string _message, bool _isFinger, 
			TouchType _touchType, TutorialType _tutorialType, float _position,
			object _obj)
		{
			num = _num;
			turn = _turn;
			message = _message;
			isFinger = _isFinger;
			touchType = _touchType;
			tutorialType = _tutorialType;
			position = _position;
			obj = _obj;
		}
	}

	/// <summary>
	/// Resets every step whose num is _num+1, across all turns.
	/// </summary>
	public static void TutorialInit(int _num)
	{
		Tutorial[] tutorials = Tutorials.tutorials;
		for(int i=0;i<tutorials.Length;i++){
			if(tutorials[i].num == _num+1){
				tutorials[i].isShow = false;
			}
		}
	}

	/// <summary>
	/// GetTutorials(0, 2) returns each unshown step with num 1 and turn 2 and marks it shown, so an
	/// immediate repeat call returns an empty list.
	/// </summary>
	public static List<Tutorial> GetTutorials(int _num, int _turn)
	{
		Tutorial[] tutorials = Tutorials.tutorials;
		List<Tutorial> list = new List<Tutorial>();
		for(int i=0;i<tutorials.Length;i++){
			if(tutorials[i].num == _num+1 && tutorials[i].turn == _turn && tutorials[i].isShow == false){
				tutorials[i].isShow = true;
				list.Add(tutorials[i]);
			}
		}

		return list;
	}
}
