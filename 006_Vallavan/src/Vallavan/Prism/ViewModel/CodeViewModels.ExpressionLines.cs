using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Graph;
using Vallavan.Prism.TextEdit;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Vallavan.Prism.ViewModel
{
    public static partial class CodeViewModels
    {
        public static IEnumerable<CodeLine> ExpressionLines(
            CodeProjectionContext context, Position expPos, Expression exp)
        {
            if (exp is not Expression.Tuple)
            {
                IWorkspaceService ws = context.ws;
                int currentGenCounter = context.currentGenCounter;
                Vallavan.Semantics.NodePath expPath = context.currentPath;
                bool showComments = !context.ws.IsCurrentModuleSymbolSource && context.showComments;

                var subContext = new CodeProjectionContext(ws, currentGenCounter, expPath, showComments);

                QualifiedObjectReference qref = subContext.currentPath.QualifiedObjectRef;
                int objId = subContext.ws.Symbols.ContextFreeObjectSymbol(qref);
                SourceFileInfo info = subContext.ws.ObjectSource(objId);

                string text = info.Source.AssertCachedText;

                IEnumerable<Container> containers = Containers(exp, text, subContext.currentPath, subContext.ws.Symbols);
                if(!containers.IsEmpty())
                {
                    CodeFragment f = CodeFragment.OfExpression(text, expPos, exp);

                    var pipeLine = new PipeLine(subContext, f, containers);
                    foreach (CodeLine line in showComments ? pipeLine.ConvertExpressionToCodeLinesWithComments() : pipeLine.ConvertExpresion2CodeLinesRegular())
                    {
                        yield return line;
                    }
                }
            }
        }

        partial class PipeLine(CodeProjectionContext _, CodeFragment codeFragment, IEnumerable<Container> containers)
        {
            public IEnumerable<CodeLine> ConvertExpresion2CodeLinesRegular()
            {
                return ConvertExpression2CodeLines(showComments: false);
            }

            public IEnumerable<CodeLine> ConvertExpressionToCodeLinesWithComments()
            {
                return ConvertExpression2CodeLines(showComments: true);
            }



            IEnumerable<CodeLine> ConvertExpression2CodeLines(bool showComments)
            {
                var procedureOffsetLineNo = _.ws.Suffix.Value*1000000 + _.currentPath.QualifiedObjectRef.offset.l;


                var tokenizedLines_WCE = ConvertExpression2TokenizedLines(showComments);

                IEnumerable<CodeLine> lines_ = tokenizedLines_WCE.Select((line, i) =>
                {
                    line.objectLineNo = codeFragment.lineOffset + i;
                    line.procedureLineNo = line.objectLineNo - procedureOffsetLineNo;
                    return line;
                });
                return lines_;
            }


            IEnumerable<CodeLine> ConvertExpression2TokenizedLines(bool showComments)
            {
                var lines = SymbolConversion.FromExtensions(Text.Lines(codeFragment.text));
                var comb = lines.Select(line => line.Tokens.OfType<LineToken.TextToken>());
                var comb2 = comb.ToList();

#if DEBUG
                var xxx = Containers(codeFragment.exp, codeFragment.text, _.currentPath, _.ws.Symbols).ToList();
                xxx.ForEach(c => c.Check());
#endif

                var tokenLooAheadStartIndex = 0;
                var tokenLooAheadStartOfLine = 0;

                foreach(IEnumerable<LineToken.TextToken> line in comb2) 
                {
                    var ocontainers = new List<Container>();
                    var (lookHead1, lookAheadStartOfLine_) = PreservingTokenRanges(line, tokenLooAheadStartIndex, tokenLooAheadStartOfLine, ocontainers);

                    PossiblyConvertCodeToSymbols(_.ws, codeFragment.text, ocontainers);

                    var cline = CodeLine.Instantiate(
                        showCommentsAndLineNos: showComments, 
                        lines: line,
                        lookAheadStartOfLine: tokenLooAheadStartOfLine, 
                        lookHead1);
                    tokenLooAheadStartIndex = lookHead1.tokenRange.Last + 1;
                    tokenLooAheadStartOfLine = lookAheadStartOfLine_;
                    yield return cline;
                }
            }
        }
    }
}
