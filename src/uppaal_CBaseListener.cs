using Antlr4.Runtime.Misc;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
using IToken = Antlr4.Runtime.IToken;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

/// <summary>
/// This class provides an empty implementation of <see cref="Iuppaal_CListener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.5")]
[System.CLSCompliant(false)]
public class uppaal_CBaseListener : Iuppaal_CListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.compilationUnit"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCompilationUnit([NotNull] uppaal_CParser.CompilationUnitContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.compilationUnit"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCompilationUnit([NotNull] uppaal_CParser.CompilationUnitContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.translationUnit"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTranslationUnit([NotNull] uppaal_CParser.TranslationUnitContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.translationUnit"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTranslationUnit([NotNull] uppaal_CParser.TranslationUnitContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.functionDefinition"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFunctionDefinition([NotNull] uppaal_CParser.FunctionDefinitionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.functionDefinition"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFunctionDefinition([NotNull] uppaal_CParser.FunctionDefinitionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.arrayDecl"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArrayDecl([NotNull] uppaal_CParser.ArrayDeclContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.arrayDecl"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArrayDecl([NotNull] uppaal_CParser.ArrayDeclContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.fieldDecl"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFieldDecl([NotNull] uppaal_CParser.FieldDeclContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.fieldDecl"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFieldDecl([NotNull] uppaal_CParser.FieldDeclContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.declarator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDeclarator([NotNull] uppaal_CParser.DeclaratorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.declarator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDeclarator([NotNull] uppaal_CParser.DeclaratorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.structDeclarator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStructDeclarator([NotNull] uppaal_CParser.StructDeclaratorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.structDeclarator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStructDeclarator([NotNull] uppaal_CParser.StructDeclaratorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.typeSpecifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTypeSpecifier([NotNull] uppaal_CParser.TypeSpecifierContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.typeSpecifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTypeSpecifier([NotNull] uppaal_CParser.TypeSpecifierContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.initTypeSpecifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInitTypeSpecifier([NotNull] uppaal_CParser.InitTypeSpecifierContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.initTypeSpecifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInitTypeSpecifier([NotNull] uppaal_CParser.InitTypeSpecifierContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.parameters"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParameters([NotNull] uppaal_CParser.ParametersContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.parameters"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParameters([NotNull] uppaal_CParser.ParametersContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.parameter"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParameter([NotNull] uppaal_CParser.ParameterContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.parameter"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParameter([NotNull] uppaal_CParser.ParameterContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.block"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBlock([NotNull] uppaal_CParser.BlockContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.block"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBlock([NotNull] uppaal_CParser.BlockContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.statement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStatement([NotNull] uppaal_CParser.StatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.statement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStatement([NotNull] uppaal_CParser.StatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.forLoop"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterForLoop([NotNull] uppaal_CParser.ForLoopContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.forLoop"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitForLoop([NotNull] uppaal_CParser.ForLoopContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.iteration"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIteration([NotNull] uppaal_CParser.IterationContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.iteration"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIteration([NotNull] uppaal_CParser.IterationContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.whileLoop"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterWhileLoop([NotNull] uppaal_CParser.WhileLoopContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.whileLoop"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitWhileLoop([NotNull] uppaal_CParser.WhileLoopContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.ifStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIfStatement([NotNull] uppaal_CParser.IfStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.ifStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIfStatement([NotNull] uppaal_CParser.IfStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.returnStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterReturnStatement([NotNull] uppaal_CParser.ReturnStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.returnStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitReturnStatement([NotNull] uppaal_CParser.ReturnStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.initializer"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInitializer([NotNull] uppaal_CParser.InitializerContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.initializer"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInitializer([NotNull] uppaal_CParser.InitializerContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpression([NotNull] uppaal_CParser.ExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpression([NotNull] uppaal_CParser.ExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.arguments"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArguments([NotNull] uppaal_CParser.ArgumentsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.arguments"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArguments([NotNull] uppaal_CParser.ArgumentsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.printArg"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPrintArg([NotNull] uppaal_CParser.PrintArgContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.printArg"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPrintArg([NotNull] uppaal_CParser.PrintArgContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.declarationSpecifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDeclarationSpecifier([NotNull] uppaal_CParser.DeclarationSpecifierContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.declarationSpecifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDeclarationSpecifier([NotNull] uppaal_CParser.DeclarationSpecifierContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.typeSpecifierF"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTypeSpecifierF([NotNull] uppaal_CParser.TypeSpecifierFContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.typeSpecifierF"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTypeSpecifierF([NotNull] uppaal_CParser.TypeSpecifierFContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.root"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRoot([NotNull] uppaal_CParser.RootContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.root"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRoot([NotNull] uppaal_CParser.RootContext context) { }

	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
