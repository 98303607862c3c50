// Stand-in for EasyFeedback's Trello API types Board, Label and List (plain C#): the types only, as
// src/EasyFeedback/APIs/trello.cs uses them as array elements.
namespace EasyFeedback.APIs {
	[System.Serializable]
	public class Board { }

	[System.Serializable]
	public class Label { }

	[System.Serializable]
	public class List { }
}
