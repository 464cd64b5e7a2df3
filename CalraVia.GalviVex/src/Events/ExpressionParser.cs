/*
 * Turns an event's target value into text. A whole "[id]" becomes the referenced parameter or cell
 * value, text with a brace pair has the first pair replaced by its arithmetic result, and anything
 * else is returned unchanged. EvaluateExpression picks which form applies, EvalExpressionRecursive
 * splits the braced part at operators, and GetSingleValue turns each operand into a float from a
 * bracketed reference or a numeric literal. When a row id is given, bracketed keys are read as
 * cell keys of that row; otherwise they name parameters.
 */
using System;
using System.Linq;
using CalraVia.GalviVex.Model;
using CalraVia.Core.Exceptions;

namespace CalraVia.GalviVex.Events
{
    static class ExpressionParser
    {
        private const string _openedBracket = "[";
        private const string _closedBracket = "]";
        private const string _openedBrace = "{";
        private const string _closedBrace = "}";
        /// <summary>
        /// The first group is split on before the second, which gives * and / the higher
        /// precedence.
        /// </summary>
        private static readonly string[] _allowedOperations = new[] { "+-", "*/" };

        internal static string EvaluateExpression( Entities model, string expression, string entityId, string entityModelId )
        {
            bool hasEntityId = !string.IsNullOrEmpty( entityId );

            string modelEntityId;
            if ( IsExpressionASingleModelEntity( expression, out modelEntityId ) )
            {
                if ( hasEntityId )
                {
                    // entityModelId picks the grid entity type and entityId the row, and the
                    // bracketed key then names a cell in that row. The value is returned as raw
                    // text and is not parsed as a number.
                    GridEntity node = model.GetGridEntity( entityModelId, int.Parse( entityId ) );
                    return node.GetGridCellEntityByKey( modelEntityId ).Value;
                }
                return model.GetParameter( modelEntityId ).Value;
            }

            if ( !IsAnExpression( expression ) )
                return expression;

            // Only the first brace pair is evaluated. With "Tot {2*3}", that pair is replaced
            // by its result, giving "Tot 6".
            var begOp = expression.IndexOf( _openedBrace );
            // If the closing brace comes before the opening one, the length is negative and
            // Substring throws.
            var endOp = expression.IndexOf( _closedBrace );

            var operationWholeSubstring = expression.Substring( begOp + 1, endOp - begOp - 1 );

            var res = EvalExpressionRecursive( model, operationWholeSubstring, entityId, entityModelId );

            // The float result is formatted with the current culture, so a fraction may be written
            // with a comma or a period.
            return expression.Substring( 0, begOp ) + res.ToString() + expression.Substring( endOp + 1 );
        }

        private static bool IsExpressionASingleModelEntity( string expression, out string modelEntityId )
        {
            modelEntityId = null;
            if ( string.IsNullOrEmpty( expression ) )
                return false;

            // Any text that starts with [ and ends with ] counts as one reference, and every
            // bracket inside it is removed, so "[A][B]" yields the id "AB".
            var isSingleElement = expression.StartsWith( _openedBracket ) && expression.EndsWith( _closedBracket );
            if ( isSingleElement )
                modelEntityId = expression.Replace( _openedBracket, string.Empty ).Replace( _closedBracket, string.Empty );

            return isSingleElement;
        }

        private static bool IsAnExpression( string expression )
        {
            if ( string.IsNullOrEmpty( expression ) )
                return false;

            return expression.Contains( _openedBrace ) && expression.Contains( _closedBrace );
        }

        /// <summary>
        /// Evaluates left to right, * and / before + and -: "10-2-3" is 5, "2*3+1" is 7. The
        /// expression is split at its last + or - (else its last * or /), and the part before it
        /// is worked out first. A negative literal cannot be written.
        /// </summary>
        private static float EvalExpressionRecursive( Entities model, string expression, string entityId, string entityType )
        {
            var opPos = expression.LastIndexOfAny( _allowedOperations[0].ToCharArray() );
            // A position of 0 counts as no operator, so a lone leading minus reaches
            // GetSingleValue whole: "-5" is parsed as -5.
            if ( opPos <= 0 )
                opPos = expression.LastIndexOfAny( _allowedOperations[1].ToCharArray() );
            if ( opPos <= 0 )
                return GetSingleValue( model, expression.Trim(), entityId, entityType );

            // Example: "8/2*2" has no + or -, so it splits at the * at index 3. The left part
            // "8/2" gives 4, then 4*2 gives 8.
            var result = EvalExpressionRecursive( model, expression.Substring( 0, opPos ), entityId, entityType );

            string operation = expression.Substring( opPos, 1 );
            string remaining = expression.Substring( opPos + 1 );

            switch ( operation )
            {
                case "-":
                    return result - EvalExpressionRecursive( model, remaining, entityId, entityType );
                case "+":
                    return result + EvalExpressionRecursive( model, remaining, entityId, entityType );
                case "*":
                    return result * EvalExpressionRecursive( model, remaining, entityId, entityType );
                case "/":
                    return result / EvalExpressionRecursive( model, remaining, entityId, entityType );
            }

            throw new BTException( "The value for expressions must be numeric" );
        }

        private static float GetSingleValue( string parameterId, Entities model )
        {
            return float.Parse( model.GetParameter( parameterId ).Value );
        }

        private static float GetSingleValue( int entityId, string entityTypeId, string key, Entities model )
        {
            return float.Parse( model.GetGridEntity( entityTypeId, entityId ).GetGridCellEntityByKey( key ).Value );
        }

        private static float GetSingleValue( Entities model, string elementOccurrence, string entityId, string entityType )
        {
            string modelEntityId;
            if ( IsExpressionASingleModelEntity( elementOccurrence, out modelEntityId ) )
            {
                // A bracketed operand is read from the row's cell when a row id is present, and
                // from the parameter otherwise. Either way its value must parse as a float under
                // the current culture.
                return !string.IsNullOrEmpty( entityId ) ? GetSingleValue( int.Parse( entityId ), entityType, modelEntityId, model ) : GetSingleValue( modelEntityId, model );
            }
            // Any other operand must itself be a numeric literal; other text makes float.Parse
            // throw.
            return float.Parse( elementOccurrence );
        }
    }
}
