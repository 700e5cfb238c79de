using System;

namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// Member order is part of the scanner's contract; reordering changes the numeric value of each
	/// token.
	/// </summary>
	[ ExcludeDocumentation ]
	public enum Token
	{
		// Arithmetic Operators
		Plus,              // +
		Minus,             // -
		Divide,            // /
		Multiply,          // *
		Mod,               // %

		// string Operators
		Concatenation,     // #

		// Comparison Operators
		Less,              // <
		LessEquals,        // <=
		Greater,           // >
		GreaterEquals,     // >=
		Equals,            // =
		NotEquals,         // !=

		// Logical Operators
		And,               // &
		Or,                // |
		Not,               // !

		// Parenthesese
		OpeningRoundBracket,                 // (
		ClosingRoundBracket,                 // )

		// Keywords
		True,               // True
		False,              // False

		// Delimeters
		Comma,              // ,

		// Period is used as a member access operator
		Dot,                // .

		// Identifier
		Identifier,

		// Constants
		Number,
		String,

		// EOF, returned by scaner
		ScanEnd
	};
}
