/*
 * Turns expression text into a tree of AtomExp nodes by recursive descent: Parse makes a private
 * parser whose Scanner already holds the first token, then calls ParseOr, which goes down one
 * method per precedence level to ParsePrimary. Each level looks at scanner.Token, steps over
 * operators with scanner.Next and builds operator nodes. The scanner is the only state they share,
 * and each level returns with it on the first token it did not take. Errors come as
 * ExpressionException, mostly built by Unexpected from the current token.
 */
using System;
using System.Collections;
using JalveVex.Olap.Localization;

namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// Parses expression text into a tree of <see cref="AtomExp"/> nodes. From the tightest
	/// binding to the loosest:
	/// <list type="number">
	/// <item>constants (numbers, <c>'strings'</c>, <c>True</c>, <c>False</c>), names, calls
	/// <c>name(a, b)</c>, <c>( )</c> and member access <c>a.b</c>;</item>
	/// <item>unary <c>!</c> and <c>-</c>;</item>
	/// <item><c>*</c> <c>/</c> <c>%</c>;</item>
	/// <item><c>+</c> <c>-</c> and <c>#</c> (string concatenation);</item>
	/// <item>comparisons <c>&lt;</c> <c>&lt;=</c> <c>&gt;</c> <c>&gt;=</c> <c>=</c> <c>!=</c>;</item>
	/// <item><c>&amp;</c>;</item>
	/// <item><c>|</c>.</item>
	/// </list>
	/// Binary operators of one level group from the left.
	/// </summary>
	[ExcludeDocumentation]
	public class ExpressionParser
	{
		#region Fields

		/// <summary>
		/// The current token of this scanner is the one-token lookahead that every level decides
		/// on.
		/// </summary>
		private Scanner scanner;

		#endregion

		#region Constructors

		private ExpressionParser( string text )
		{
			// The Scanner constructor reads the first token at once, so a bad first character
			// already throws here.
			scanner = new Scanner( text );
		}

		#endregion

		#region Parse

		/// <summary>
		/// Parses the text.
		/// </summary>
		/// <exception cref="ExpressionException">The text is empty or is not a valid expression.</exception>
		public static AtomExp Parse( string text )
		{
			ExpressionParser parser = new ExpressionParser( text );
			// Text of only whitespace also ends up here, because the scanner skips whitespace
			// before it reports ScanEnd.
			if ( parser.scanner.Token == Token.ScanEnd )
			{
				throw new ExpressionException( Language.CurrentLanguage.GetString( "Expressions", "Empty", "The expression is empty." ) );
			}
			AtomExp result = parser.ParseOr();
			// Without this check, input left over after a full expression, such as the ")" in "1 +
			// 2)", would be dropped without an error.
			parser.Expect( Token.ScanEnd );
			return result;
		}

		#endregion

		#region Levels

		private AtomExp ParseOr()
		{
			AtomExp left = ParseAnd();
			while ( scanner.Token == Token.Or )
			{
				scanner.Next();
				// A loop rather than recursion makes operators of one level group from the left:
				// "a | b | c" becomes Or(Or(a, b), c).
				left = new OrOperatorExp( left, ParseAnd() );
			}
			return left;
		}

		private AtomExp ParseAnd()
		{
			AtomExp left = ParseComparison();
			while ( scanner.Token == Token.And )
			{
				scanner.Next();
				left = new AndOperatorExp( left, ParseComparison() );
			}
			return left;
		}

		private AtomExp ParseComparison()
		{
			AtomExp left = ParseAdditive();
			while ( true )
			{
				Token token = scanner.Token;
				// Comparisons chain the same way, so "1 < 2 = True" parses as Equals(Less(1, 2),
				// True).
				if ( token != Token.Less && token != Token.LessEquals && token != Token.Greater
					&& token != Token.GreaterEquals && token != Token.Equals && token != Token.NotEquals )
				{
					return left;
				}
				// The operator token was saved before Next because the switch still needs it after
				// the right operand is parsed.
				scanner.Next();
				AtomExp right = ParseAdditive();
				switch ( token )
				{
					case Token.Less: left = new LessOperatorExp( left, right ); break;
					case Token.LessEquals: left = new LessEqualsOperatorExp( left, right ); break;
					case Token.Greater: left = new GreaterOperatorExp( left, right ); break;
					case Token.GreaterEquals: left = new GreaterEqualsOperatorExp( left, right ); break;
					case Token.Equals: left = new EqualsOperatorExp( left, right ); break;
					// Only NotEquals reaches this default, since the check above lets through just
					// six tokens.
					default: left = new NotEqualsOperatorExp( left, right ); break;
				}
			}
		}

		private AtomExp ParseAdditive()
		{
			AtomExp left = ParseMultiplicative();
			while ( true )
			{
				Token token = scanner.Token;
				if ( token != Token.Plus && token != Token.Minus && token != Token.Concatenation )
				{
					return left;
				}
				scanner.Next();
				AtomExp right = ParseMultiplicative();
				switch ( token )
				{
					case Token.Plus: left = new PlusOperatorExp( left, right ); break;
					case Token.Minus: left = new MinusOperatorExp( left, right ); break;
					// Only Concatenation (#) reaches this default.
					default: left = new ConcatenationOperatorExp( left, right ); break;
				}
			}
		}

		private AtomExp ParseMultiplicative()
		{
			AtomExp left = ParseUnary();
			while ( true )
			{
				Token token = scanner.Token;
				if ( token != Token.Multiply && token != Token.Divide && token != Token.Mod )
				{
					return left;
				}
				scanner.Next();
				AtomExp right = ParseUnary();
				switch ( token )
				{
					case Token.Multiply: left = new MultiplyOperatorExp( left, right ); break;
					case Token.Divide: left = new DivideOperatorExp( left, right ); break;
					default: left = new ModOperatorExp( left, right ); break;
				}
			}
		}

		private AtomExp ParseUnary()
		{
			// Unary operators recurse, so "!!a" nests, and they bind tighter than "*": "-2 * 3" is
			// Multiply(Negate(2), 3).
			if ( scanner.Token == Token.Not )
			{
				scanner.Next();
				return new NotOperatorExp( ParseUnary() );
			}
			if ( scanner.Token == Token.Minus )
			{
				scanner.Next();
				return new NegateOperatorExp( ParseUnary() );
			}
			return ParseMember();
		}

		private AtomExp ParseMember()
		{
			AtomExp left = ParsePrimary();
			// A chain like "f(x).a.b" becomes Member(Member(f(x), a), b); each dot must be
			// followed by a name.
			while ( scanner.Token == Token.Dot )
			{
				scanner.Next();
				if ( scanner.Token != Token.Identifier )
				{
					throw Unexpected();
				}
				left = new MemberExp( left, (string)scanner.Value );
				scanner.Next();
			}
			return left;
		}

		private AtomExp ParsePrimary()
		{
			// The value is read before the switch because Next resets it to null.
			object value = scanner.Value;
			switch ( scanner.Token )
			{
				case Token.Number:
				case Token.String:
					scanner.Next();
					return new ConstantExp( value );
				case Token.True:
					scanner.Next();
					return new ConstantExp( true );
				case Token.False:
					scanner.Next();
					return new ConstantExp( false );
				case Token.OpeningRoundBracket:
					scanner.Next();
					// Brackets restart at the loosest level, so any expression may stand inside
					// them.
					AtomExp inner = ParseOr();
					Expect( Token.ClosingRoundBracket );
					return inner;
				case Token.Identifier:
					scanner.Next();
					// Only a name followed directly by "(" is a call; "f()" gives an empty
					// argument array.
					if ( scanner.Token != Token.OpeningRoundBracket )
					{
						return new IdentifierExp( (string)value );
					}
					scanner.Next();
					ArrayList arguments = new ArrayList();
					if ( scanner.Token != Token.ClosingRoundBracket )
					{
						arguments.Add( ParseOr() );
						while ( scanner.Token == Token.Comma )
						{
							scanner.Next();
							arguments.Add( ParseOr() );
						}
					}
					Expect( Token.ClosingRoundBracket );
					return new FunctionExp( (string)value, (AtomExp[])arguments.ToArray( typeof(AtomExp) ) );
				default:
					throw Unexpected();
			}
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Steps over the current token, which must be the one given.
		/// </summary>
		private void Expect( Token token )
		{
			if ( scanner.Token != token )
			{
				throw Unexpected();
			}
			scanner.Next();
		}

		private ExpressionException Unexpected()
		{
			// At the end of the text the token text is empty, so this case gets its own message.
			if ( scanner.Token == Token.ScanEnd )
			{
				return new ExpressionException( Language.CurrentLanguage.GetString( "Expressions", "UnexpectedEnd", "The expression ends too early." ) );
			}
			return new ExpressionException( String.Format( Language.CurrentLanguage.GetString(
				"Expressions", "Unexpected", "Unexpected '{0}' at position {1}." ), scanner.Text, scanner.Start ) );
		}

		#endregion
	}
}
