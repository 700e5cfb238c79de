using System;
using System.Globalization;
using JalveVex.Olap.Localization;

namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// Splits expression text into <see cref="Token"/>s, one per call to <see cref="Next"/>.
	/// Numbers are digits with an optional fraction after a period (<c>1.5</c>); a period not
	/// followed by a digit is <see cref="Token.Dot"/>, so <c>a.b</c> is member access. Strings
	/// are enclosed in single quotes, and two single quotes stand for one inside them.
	/// Identifiers start with a letter or an underscore and go on with letters, digits and
	/// underscores; <c>True</c> and <c>False</c> are keywords.
	/// </summary>
	[ExcludeDocumentation]
	internal class Scanner
	{
		#region Fields

		private string text;
		private int position = 0;
		private int start = 0;
		private Token token;
		private object value = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a scanner over the text and reads the first token.
		/// </summary>
		public Scanner( string text )
		{
			this.text = text;
			Next();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the current token.
		/// </summary>
		public Token Token
		{
			get
			{
				return token;
			}
		}

		/// <summary>
		/// Gets the value of the current token: a double for a number, the text of a string and
		/// the name of an identifier; null for the other tokens.
		/// </summary>
		public object Value
		{
			get
			{
				return value;
			}
		}

		/// <summary>
		/// Gets where the current token starts in the text.
		/// </summary>
		public int Start
		{
			get
			{
				return start;
			}
		}

		/// <summary>
		/// Gets the source text of the current token.
		/// </summary>
		public string Text
		{
			get
			{
				return text.Substring( start, position - start );
			}
		}

		#endregion

		#region Next

		/// <summary>
		/// Reads the next token.
		/// </summary>
		/// <exception cref="ExpressionException">The text holds a character or a string that is
		/// not part of the language.</exception>
		public void Next()
		{
			while ( position < text.Length && Char.IsWhiteSpace( text[ position ] ) )
			{
				position ++;
			}
			start = position;
			value = null;
			if ( position == text.Length )
			{
				token = Token.ScanEnd;
				return;
			}

			char c = text[ position ];
			if ( IsDigit( c ) )
			{
				ScanNumber();
			}
			else if ( Char.IsLetter( c ) || c == '_' )
			{
				ScanIdentifier();
			}
			else if ( c == '\'' )
			{
				ScanString();
			}
			else
			{
				position ++;
				switch ( c )
				{
					case '+': token = Token.Plus; break;
					case '-': token = Token.Minus; break;
					case '/': token = Token.Divide; break;
					case '*': token = Token.Multiply; break;
					case '%': token = Token.Mod; break;
					case '#': token = Token.Concatenation; break;
					case '<': token = Match( '=' ) ? Token.LessEquals : Token.Less; break;
					case '>': token = Match( '=' ) ? Token.GreaterEquals : Token.Greater; break;
					case '=': token = Token.Equals; break;
					case '!': token = Match( '=' ) ? Token.NotEquals : Token.Not; break;
					case '&': token = Token.And; break;
					case '|': token = Token.Or; break;
					case '(': token = Token.OpeningRoundBracket; break;
					case ')': token = Token.ClosingRoundBracket; break;
					case ',': token = Token.Comma; break;
					case '.': token = Token.Dot; break;
					default:
						throw new ExpressionException( String.Format( Language.CurrentLanguage.GetString(
							"Expressions", "UnknownCharacter", "Unknown character '{0}' at position {1}." ), c, start ) );
				}
			}
		}

		#endregion

		#region Helpers

		private static bool IsDigit( char c )
		{
			return c >= '0' && c <= '9';
		}

		private bool Match( char c )
		{
			if ( position < text.Length && text[ position ] == c )
			{
				position ++;
				return true;
			}
			return false;
		}

		private void ScanNumber()
		{
			while ( position < text.Length && IsDigit( text[ position ] ) )
			{
				position ++;
			}
			if ( position + 1 < text.Length && text[ position ] == '.' && IsDigit( text[ position + 1 ] ) )
			{
				position ++;
				while ( position < text.Length && IsDigit( text[ position ] ) )
				{
					position ++;
				}
			}
			double number;
			if ( !Double.TryParse( Text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number ) )
			{
				throw new ExpressionException( String.Format( Language.CurrentLanguage.GetString(
					"Expressions", "WrongNumber", "Wrong number '{0}' at position {1}." ), Text, start ) );
			}
			token = Token.Number;
			value = number;
		}

		private void ScanIdentifier()
		{
			while ( position < text.Length && ( Char.IsLetterOrDigit( text[ position ] ) || text[ position ] == '_' ) )
			{
				position ++;
			}
			string name = Text;
			if ( name == "True" )
			{
				token = Token.True;
			}
			else if ( name == "False" )
			{
				token = Token.False;
			}
			else
			{
				token = Token.Identifier;
				value = name;
			}
		}

		private void ScanString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			position ++;
			while ( true )
			{
				if ( position == text.Length )
				{
					throw new ExpressionException( String.Format( Language.CurrentLanguage.GetString(
						"Expressions", "UnterminatedString", "The string at position {0} has no closing quote." ), start ) );
				}
				char c = text[ position ++ ];
				if ( c == '\'' )
				{
					if ( !Match( '\'' ) )
					{
						break;
					}
				}
				builder.Append( c );
			}
			token = Token.String;
			value = builder.ToString();
		}

		#endregion
	}
}
