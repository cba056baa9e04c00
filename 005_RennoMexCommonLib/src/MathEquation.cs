/*
 * Evaluates arithmetic expressions held as trees of EquationToken nodes. GetTokenType reads one
 * token at a given position of the text. It matches operators and parentheses by their character,
 * then tries function names, parameter short names and numeric literals, and stores in Position
 * where the next scan starts. Static helpers give precedence, associativity and index searches
 * over token lists, and GetCollectionString turns a list back into text. Once tokens are linked as
 * a tree through ChildTokens, Calculate evaluates it recursively with parameter values from the
 * list passed in, and GetTreeViewNodes shows the tree in a TreeView.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
using System.Collections.ObjectModel;

namespace RennoMex.CommonLib
{
    public static class CbMath
    {
        #region METHODS
        /// <summary>
        /// Inverse hyperbolic sine as ln(x + sqrt(x² + 1)); defined for every real x, for example x
        /// = 0 gives ln 1 = 0.
        /// </summary>
        public static double Argsinh(double x)
        {
            double y = Math.Log(x + Math.Sqrt(x * x + 1));
            return y;
        }
        /// <summary>
        /// Inverse hyperbolic cosine as ln(x + sqrt(x² − 1)); real only for x ≥ 1, because below 1
        /// the square root of a negative number yields NaN.
        /// </summary>
        public static double Argcosh(double x)
        {
            double y = Math.Log(x + Math.Sqrt(x * x - 1));
            return y;
        }
        /// <summary>
        /// Inverse hyperbolic tangent as half of ln((1 + x)/(1 − x)); real only for −1 &lt; x &lt;
        /// 1, and x = 1 divides by zero and gives positive infinity.
        /// </summary>
        public static double Argtanh(double x)
        {
            double y = 0.5 * Math.Log((1+x)/(1-x));
            return y;
        }
        #endregion METHODS
    }
    /// <summary>
    /// Interpreter for simple mathematical equations using 
    /// +,-,*,/ and ( ) as Operators , for example ((1.4*2*3)/(4+5)+7.43394*2.4343)
    /// </summary>
    public class EquationToken
    {

        /// <summary>
        /// Kind of token; IsOperator, IsFunction and IsNumber test this value against bit masks.
        /// </summary>
        TokenType type;
        /// <summary>
        /// Index in the expression text just after this token, where scanning for the next token
        /// starts.
        /// </summary>
        int position;
        /// <summary>
        /// Numeric value, set only when the scanned token is a Number literal.
        /// </summary>
        double tokenvalue;
        /// <summary>
        /// Operands of this node: one child for functions and Negative, two for Minus, Division and
        /// Power, and any number for Plus and Multiplication.
        /// </summary>
        Collection<EquationToken> childtokens;
        /// <summary>
        /// Parameter found at the token's position during scanning; Calculate replaces it with the
        /// matching entry of the current parameter list.
        /// </summary>
        EquationParameter parameter;
		
        /// <summary>
        /// Enum values cached once so that EnumParse can scan every token name without calling
        /// Enum.GetValues each time.
        /// </summary>
        private static Array TokenTypeList = Enum.GetValues (typeof (TokenType));

        public TokenType Type
        {
            get { return type; }
            set { type = value; }
        }
        public int Position
        {
            get { return position; }
            set { position = value; }
        }
        public double TokenValue
        {
            get { return tokenvalue; }
            set { tokenvalue = value; }
        }
        public Collection<EquationToken> ChildTokens
        {
            get { return childtokens; }
            set { childtokens = value; }
        }

        #region CONSTRUCTORS
        /// <summary>
        /// Starts with an empty child list so that Calculate and tree building can iterate over it
        /// without a null check.
        /// </summary>
        public EquationToken()
        {
            ChildTokens = new Collection<EquationToken>();
        }
        public EquationToken(TokenType newTokenType)
        {
            Type = newTokenType;
            ChildTokens = new Collection<EquationToken>();
        }
        /// <summary>
        /// Shallow copy: the new token takes the same ChildTokens collection and parameter object,
        /// so a child added through either token is seen by both.
        /// </summary>
        public EquationToken(EquationToken sourceToken)
        {
            Type = sourceToken.Type;
            Position = sourceToken.Position;
            TokenValue = sourceToken.TokenValue;
            parameter = sourceToken.parameter;
            ChildTokens = sourceToken.ChildTokens;
        }
        #endregion CONSTRUCTORS

        #region STATIC METHODS
        /// <summary>
        /// True when a numeric literal starts exactly at strPos. The literal has an optional sign,
        /// digits with an optional decimal point (".5" and "5." both match) and an optional
        /// exponent of up to three digits. The pattern is anchored to the start, so "x2" fails at
        /// position 0.
        /// </summary>
        public static bool IsExpressionNumeric(int strPos,string equationExpresseion)
        {
            String pattern = @"^([-+]?(\d+\.?\d*|\d*\.?\d+)([Ee][-+]?[0-2]?\d{1,2})?)";

            Regex rgx = new Regex(pattern);

            Match m = rgx.Match(equationExpresseion.Substring(strPos));
            if (m.Success == true)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the same anchored match as text, for example "1.5e3*x" at position 0 gives
        /// "1.5e3", and an empty string when nothing matches.
        /// </summary>
        public static string GetNumeric(int strPos, string equationExpresseion)
        {
            String pattern = @"^([-+]?(\d+\.?\d*|\d*\.?\d+)([Ee][-+]?[0-2]?\d{1,2})?)";

            Regex rgx = new Regex(pattern);
            Match m = rgx.Match(equationExpresseion.Substring(strPos));
            return m.Value;
        }
        /// <summary>
        /// Builds a token from the text at strPos; the caller reads its Position to know where the
        /// following token starts.
        /// </summary>
        public static EquationToken GetNextToken(int strPos, string equationExpresseion, Collection<EquationParameter> parameterList)
        {
            EquationToken token = new EquationToken();
            token.GetTokenType(strPos, equationExpresseion, parameterList);
            return token;
        }
        /// <summary>
        /// Scans the inclusive range CollectionStart to CollectionEnd from the left and returns the
        /// first index of the given type, or -1; every index in that range must exist in the list.
        /// </summary>
        public static int LeftTokenIndex(Collection<EquationToken> TokenList, TokenType Type, int CollectionStart, int CollectionEnd)
        {
            for (int i = CollectionStart; i <= CollectionEnd; i++)
            {
                if (TokenList[i].Type == Type)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// Same scan from the right end, returning the last matching index in the range or -1.
        /// </summary>
        public static int RightTokenIndex(Collection<EquationToken> TokenList, TokenType Type, int CollectionStart, int CollectionEnd)
        {
            for (int i = CollectionEnd; i >= CollectionStart; i--)
            {
                if (TokenList[i].Type == Type)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// Ranks binding strength so that a larger value binds tighter: functions and Power 4,
        /// Multiplication and Division 3, Plus and Minus 2, and any other type 0.
        /// </summary>
        public static int OperatorPrecedence(TokenType functionType)
        {
            if (EquationToken.IsFunction(functionType) == true)
            {
                // Math Functions have the highest precedence
                return 4;
            }
            switch (functionType)
            {
                case TokenType.Power :
                    return 4;
                case TokenType.Multiplication:
                case TokenType.Division:
                    return 3;
                case TokenType.Plus:
                case TokenType.Minus:
                    return 2;
                default: break;
            }
            return 0;
        }
        /// <summary>
        /// Returns false for Power so that 2^3^2 groups as 2^(3^2); functions and the four basic
        /// operators return true, and any other type also returns false.
        /// </summary>
        public static bool OperatorLeftAssociative(TokenType functionType)
        {
            if (EquationToken.IsFunction(functionType) == true)
            {
                // Math Function
                return true;
            }
            switch (functionType)
            {
                case TokenType.Plus:
                case TokenType.Minus:
                case TokenType.Multiplication:
                case TokenType.Division:
                    return true;
                case TokenType.Power:
                    return false;
                default: break;
            }
            return false;
        }
        /// <summary>
        /// Joins token texts with single spaces, but leaves out the space between a function and
        /// its "(", after any "(" and before any ")". For example the tokens sin ( x ) + 2 become
        /// "sin(x) + 2". parameterName chooses between a parameter's short name and its "par[id]"
        /// form.
        /// </summary>
        public static string GetCollectionString(Collection<EquationToken> TokenList, bool parameterName)
        {
            StringBuilder s = new StringBuilder();
            for (int i = 0; i < TokenList.Count; i++)
            {
                EquationToken token = TokenList[i];
                s.Append(token.GetTypeString(parameterName));
                if (i < (TokenList.Count - 1))
                {
                    bool appendSpace = true;
                    if (IsFunction(token.Type) == true)
                    {
                        if (TokenList[i + 1].Type == TokenType.LeftParenthesis)
                        {
                            appendSpace = false;
                        }
                    }
                    else if (token.Type == TokenType.LeftParenthesis)
                    {
                        appendSpace = false;
                    }
                    else if (TokenList[i + 1].Type == TokenType.RightParenthesis)
                    {
                        appendSpace = false;
                    }
                    if (appendSpace == true)
                    {
                        s.Append(' ');
                    }
                }
            }
            return s.ToString();
        }
        /// <summary>
        /// A type counts as an operator when any of its bits lies inside OperatorMask; IsFunction
        /// and IsNumber apply the same test with their own masks.
        /// </summary>
        public static bool IsOperator(TokenType operatorType)
        {
            if ((operatorType & TokenType.OperatorMask) == 0)
                return false;
            else
                return true;
        }
        public static bool IsFunction(TokenType functionType)
        {
            if ((functionType & TokenType.FunctionMask) == 0)
                return false;
            else
                return true;
        }
        public static bool IsNumber(TokenType functionType)
        {
            if ((functionType & TokenType.NumberMask) == 0)
                return false;
            else    
                return true;
        }
        /// <summary>
        /// Returns the first parameter in list order whose short name equals the text at strPos, so
        /// when one short name is a prefix of another, the one listed earlier wins. Returns null
        /// for a null list or when nothing matches; names longer than the remaining text are
        /// skipped.
        /// </summary>
        private static EquationParameter GetParameter(int strPos,string equationExpression, Collection<EquationParameter> parameterList)
        {
            if (parameterList == null)
            {
                return null; ;
            }
            int exprLen = equationExpression.Length;
            for (int i = 0; i < parameterList.Count; i++)
            {
                int varlen = parameterList[i].ShortDescr.Length ;
                if ((exprLen - strPos) >= varlen)
                {
                    string token = equationExpression.Substring(strPos, varlen);
                    if (token == parameterList[i].ShortDescr)
                    {
                        return parameterList[i];
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Compares strToken with each TokenType name in lower case. strToken itself is not lowered
        /// here, so the caller must pass lower-case text; returns None when no name matches.
        /// </summary>
        private static TokenType EnumParse(string strToken)
        {
            foreach (TokenType enumType in TokenTypeList)
            {
                if (enumType.ToString().ToLower() == strToken)
                {
                    return enumType;
                }
            }
            return TokenType.None;
        }
        /// <summary>
        /// Finds the longest TokenType name of 2 to 5 characters at the start of the text,
        /// case-insensitively. Longer names are tried first, so "asinh(x)" yields Asinh rather than
        /// Asin; strLen gets the matched length, or stays 0.
        /// </summary>
        private static TokenType GetMathFunction(string strExpression, out int strLen)
        {
            strLen = 0;
            string strTmpExpr = strExpression.ToLower();

            // Text shorter than two characters can never match, because the shortest name tried is
            // two characters.
            if (strExpression.Length < 2)
            {
                return TokenType.None;
            }
            // Various functions will be tested to see if they match the
            // equation. Functions are tested in reverse order of their length
            // starting with a 5 character function,
            // because some functions are abbreviations for longer text function names
            for (int i = 5; i >= 2; i--)
            {
                if (strExpression.Length >= i)
                {
                    string strReducedExpr = strTmpExpr.Substring(0, i);
                    TokenType lookup = EnumParse(strReducedExpr);
                    // Any TokenType name can match here, not only functions; "pi", for example,
                    // yields Pi, which is how that constant reaches the token stream.
                    if (lookup != 0)
                    {
                        strLen = i;
                        return lookup;
                    }
                }
            }
            return TokenType.None;
        }

        #endregion STATIC METHODS
        #region Methods
        /// <summary>
        /// Sets Type and Position for the token at or after strPos; strPos must index a character
        /// of the text, so an empty string throws on the first character access. Single-character
        /// operators are decided directly. Otherwise a function name wins over a parameter name,
        /// which wins over a number, so a parameter named "lnx" is read as the Ln function followed
        /// by "x".
        /// </summary>
        public void GetTokenType(int strPos, string equationExpression, Collection<EquationParameter> parameterList)
        {
            // Skips spaces and line breaks but stops at the last character, so trailing whitespace
            // reaches the switch instead of running past the end.
            while (   (equationExpression[strPos] == ' ' || equationExpression[strPos] == '\r' || equationExpression[strPos] == '\n') 
                   && ((strPos < equationExpression.Length -1 )) == true )
            {
                strPos++;
            }
            switch (equationExpression[strPos])
            {
                case '(':
                    Type = TokenType.LeftParenthesis;
                    Position = strPos + 1;
                    return;
                case ')':
                    Type = TokenType.RightParenthesis;
                    Position = strPos + 1;
                    return;
                case '+':
                    Type = TokenType.Plus;
                    Position = strPos + 1;
                    return;
                case '-':
                    Type = TokenType.Minus;
                    Position = strPos + 1;
                    return;
                case '*':
                    Type = TokenType.Multiplication;
                    Position = strPos + 1;
                    return;
                case '/':
                    Type = TokenType.Division;
                    Position = strPos + 1;
                    return;
                case '^':
                    Type = TokenType.Power;
                    Position = strPos + 1;
                    return;
                default:
                    {
                        // A leading sign never reaches the numeric match below, because the cases
                        // above already turn "+" and "-" into operator tokens.
                        string tmpExpr = equationExpression.Substring(strPos); ;
                        parameter = GetParameter(strPos, equationExpression, parameterList);
                        int fncLen = 0;
                        TokenType foundFnc = GetMathFunction(tmpExpr, out fncLen);
                        if (foundFnc != 0)
                        {
                            Type = foundFnc;
                            Position = strPos + fncLen;
                            return;
                        }
                        else if (parameter != null)
                        {
                            Type = TokenType.Parameter; 
                            Position = strPos + parameter.ShortDescr.Length; 
                            return;
                        }
                        else if (IsExpressionNumeric(strPos,equationExpression) == true)
                        {
                            Type = TokenType.Number; 
                            string value = GetNumeric(strPos,equationExpression);
                            // Double.Parse uses the invariant culture, so the decimal separator it
                            // accepts is always a dot, whatever the machine settings.
                            tokenvalue = Double.Parse(value, CultureInfo.InvariantCulture);
                            Position = strPos + value.Length; 
                            return;
                        }
                        else
                        {
                            // An unrecognised last character, including trailing whitespace,
                            // returns without setting Type or Position; anywhere else it throws.
                            if (strPos == (equationExpression.Length - 1))
                            {
                                return;
                            }
                            throw new ArgumentException("Function Item is not valid");
                        }
                    }
            }
        }
        /// <summary>
        /// Turns a token back into text. Function names come out in lower case, Minus and Negative
        /// both print as "-", and numbers use the double's default ToString.
        /// </summary>
        private static string GetTypeString(TokenType functionType, double Value, EquationParameter equparameter, bool parameterName)
        {
            if (IsFunction(functionType))
            {
                return functionType.ToString().ToLower();
            }
            switch (functionType)
            {
                case TokenType.LeftParenthesis: return "(";
                case TokenType.RightParenthesis: return ")";
                case TokenType.Plus: return "+";
                case TokenType.Negative:
                case TokenType.Minus: return "-";
                case TokenType.Multiplication: return "*";
                case TokenType.Division: return "/";
                case TokenType.Power: return "^";
                case TokenType.Pi: return functionType.ToString();
                case TokenType.Number: return Value.ToString();
                // Prints the short name when parameterName is true and a "par[id]" reference
                // otherwise; either way the token must carry a parameter object.
                case TokenType.Parameter:
                    if (parameterName)
                        return equparameter.ShortDescr;
                    else
                        return "par[" + equparameter.ParameterId.ToString()+"]";
                default: return functionType.ToString();
            }
        }
        public string GetTypeString(bool parameterName)
        {
            string temp2 = GetTypeString(Type, TokenValue, parameter, parameterName);
            return temp2;
        }
        /// <summary>
        /// Uses the "par[id]" form for parameters, so tree nodes built from this text show
        /// parameter ids rather than names.
        /// </summary>
        public override string ToString()
        {
            return this.GetTypeString(false);
        }
        /// <summary>
        /// Evaluates this node recursively, children first. Types without a case here, such as
        /// parentheses, yield 0. For example Plus(2, Multiplication(3, x)) with x = 4 gives 2 + 3 *
        /// 4 = 14. Division by zero follows double arithmetic and gives infinity or NaN rather than
        /// throwing.
        /// </summary>
        public double Calculate(Collection<EquationParameter> parameterList)
        {
            double equationValue = 0;
            switch (Type)
            {
                case TokenType.Parameter:
                    // Looks the parameter up again by ParameterId, so each call uses the value
                    // held in the list passed in, not the value present at scan time.
                    parameter = EquationParameter.GetEquationParameter(parameterList, parameter.ParameterId);
                    equationValue = parameter.NumericValue; break;
                case TokenType.Number: equationValue = TokenValue; break;
                case TokenType.Pi: equationValue = 3.14159265359; break;
                case TokenType.Negative: equationValue = -ChildTokens[0].Calculate(parameterList); break;
                // Plus and Multiplication fold over all children, starting from 0 and 1, so a node
                // with no children yields 0 or 1.
                case TokenType.Plus: 
                    equationValue = 0; 
                    foreach (EquationToken childElement in ChildTokens) 
                    { 
                        equationValue += childElement.Calculate(parameterList); 
                    } 
                    break;
                // Minus, Division and Power use exactly the first two children, in order.
                case TokenType.Minus: equationValue = ChildTokens[0].Calculate(parameterList) - ChildTokens[1].Calculate(parameterList); break;
                case TokenType.Multiplication: 
                    equationValue = 1; 
                    foreach (EquationToken childElement in ChildTokens) 
                    { 
                        equationValue *= childElement.Calculate(parameterList); 
                    } 
                    break;
                case TokenType.Division: equationValue = ChildTokens[0].Calculate(parameterList) / ChildTokens[1].Calculate(parameterList); break;
                case TokenType.Power: 
                    double baseValue = ChildTokens[0].Calculate(parameterList); 
                    double exponentValue = ChildTokens[1].Calculate(parameterList); 
                    equationValue = Math.Pow(baseValue, exponentValue); break;
                case TokenType.Sin: equationValue = Math.Sin(ChildTokens[0].Calculate(parameterList)); break;
                case TokenType.Cos: equationValue = Math.Cos(ChildTokens[0].Calculate(parameterList)); break;
                case TokenType.Tan: equationValue = Math.Tan(ChildTokens[0].Calculate(parameterList)); break;
                case TokenType.Asin: equationValue = Math.Asin(ChildTokens[0].Calculate(parameterList)); break;
                case TokenType.Acos: equationValue = Math.Acos(ChildTokens[0].Calculate(parameterList)); break;
                case TokenType.Atan: equationValue = Math.Atan(ChildTokens[0].Calculate(parameterList)); break;
                case TokenType.Sinh: equationValue = Math.Sinh(ChildTokens[0].Calculate(parameterList)); break;
                case TokenType.Cosh: equationValue = Math.Cosh(ChildTokens[0].Calculate(parameterList)); break;
                case TokenType.Tanh: equationValue = Math.Tanh(ChildTokens[0].Calculate(parameterList)); break;
                case TokenType.Asinh: equationValue = CbMath.Argsinh(ChildTokens[0].Calculate(parameterList)); break;
                case TokenType.Acosh: equationValue = CbMath.Argcosh(ChildTokens[0].Calculate(parameterList)); break;
                case TokenType.Atanh: equationValue = CbMath.Argtanh(ChildTokens[0].Calculate(parameterList)); break;
                case TokenType.Exp: equationValue = Math.Exp(ChildTokens[0].Calculate(parameterList)); break;
                case TokenType.Ln: equationValue = Math.Log(ChildTokens[0].Calculate(parameterList)); break;
                case TokenType.Log: equationValue = Math.Log10(ChildTokens[0].Calculate(parameterList)); break;
                // Sqr, Sqr3 and Sqr4 raise the operand to the 2nd, 3rd and 4th power by repeated
                // multiplication.
                case TokenType.Sqr: double temp=ChildTokens[0].Calculate(parameterList); equationValue = temp*temp;break ;
                case TokenType.Sqr3: double temp2 = ChildTokens[0].Calculate(parameterList); equationValue = temp2 * temp2*temp2; break;
                case TokenType.Sqr4: double temp3 = ChildTokens[0].Calculate(parameterList); equationValue = temp3 * temp3 * temp3*temp3; break;
                case TokenType.Sqrt: equationValue = Math.Sqrt(ChildTokens[0].Calculate(parameterList)); break;
                // Math.Pow with a fractional exponent returns NaN for a negative base, so Sqrt3 of
                // −8 is NaN rather than −2.
                case TokenType.Sqrt3: equationValue = Math.Pow(ChildTokens[0].Calculate(parameterList), 1.0 / 3.0); break;
                case TokenType.Sqrt4: equationValue = Math.Pow(ChildTokens[0].Calculate(parameterList), 1.0 / 4.0); break;

            }
            return equationValue;
        }

        /// <summary>
        /// Builds the children's nodes first, then labels this node with ToString, so parameters
        /// appear as "par[id]".
        /// </summary>
        private TreeNode CreateTreeViewNode()
        {
            TreeNode node = new TreeNode();
            foreach (EquationToken childElement in ChildTokens)
            {
                TreeNode childNode = childElement.CreateTreeViewNode();
                node.Nodes.Add(childNode);
            }
            node.Text = this.ToString();
            return node;
        }
        /// <summary>
        /// Replaces whatever the TreeView held with a single root node for this token and its whole
        /// subtree.
        /// </summary>
        public void GetTreeViewNodes(TreeView tree)
        {
            tree.Nodes.Clear();
            TreeNode node = CreateTreeViewNode();
            tree.Nodes.Add(node);
        }
        #endregion Methods
    }
 }
