using System;
using System.Collections.Generic;
using FireStarter.CodeGeneration.Generator;
using System.Text.RegularExpressions;

namespace FireStarter.CodeGeneration.Parser
{
    /// <summary>
    /// Parser for INCLUDE expressions, eg. INCLUDE(ListPanel) generates the contents of the ListPanel template
    /// </summary>
    public class IncludeExpressionParser : ActionParserBase
    {
        private static readonly Regex _regex = new Regex("\\AINCLUDE[(]!*.*\\w*[)]");

        /// <summary>
        /// Constructor that sets the template loader
        /// </summary>
        /// <param name="templateLoader">The <see cref="ITemplateLoader"/> object that loads templates</param>
        public IncludeExpressionParser(ITemplateLoader templateLoader) : base(templateLoader) { }

        /// <summary>
        /// <see cref="ActionParserBase.Parse"/>
        /// </summary>
        public override TemplateExpression Parse(ref string templateText, List<IActionParser> actionParsers)
        {
            // The name sits between the first "(" and the first ")". For "INCLUDE(ListPanel)
            // rest", startPos is 7 and endPos is 17, so the name is "ListPanel".
            int startPos = templateText.IndexOf("(");
            int endPos = templateText.IndexOf(")");
            startPos++; //Get rid of the opening bracket
            String file = templateText.Substring(startPos, endPos - startPos);

            StatementParser stParser = new StatementParser();

            // The included template is parsed with the same action parsers, so directives inside
            // it are expanded too.
            String fileText = TemplateLoader.GetTemplateText(file);
            TemplateExpression mergeExpression = stParser.Parse(ref fileText, actionParsers);
            // Everything after the ")" is parsed here as the remainder, " rest" in the example.
            String remainingTemplateText = templateText.Substring(endPos + 1);
            TemplateExpression remainderExpression = stParser.Parse(ref remainingTemplateText, actionParsers);

            // The whole text has now been consumed, so nothing is left for the caller to parse.
            templateText = "";

            return new IncludeExpression(mergeExpression, remainderExpression);
        }

        /// <summary>
        /// <see cref="ActionParserBase.IsExpressionMatch"/>
        /// </summary>
        public override bool IsExpressionMatch(String text)
        {
            // The regex is anchored with \A, so only text that starts with INCLUDE( matches.
            return (text != null) && (_regex.IsMatch(text));
        }
    }
}
