// Generated from uppaal_C.g4 by ANTLR 4.5
// Unreachable code detected
#pragma warning disable 0162
// The variable '...' is assigned but its value is never used
#pragma warning disable 0219
// Missing XML comment for publicly visible type or member '...'
#pragma warning disable 1591
// Ambiguous reference in cref attribute
#pragma warning disable 419

using Antlr4.Runtime.Misc;
using IParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;

/// <summary>
/// This interface defines a complete listener for a parse tree produced by
/// <see cref="uppaal_CParser"/>.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.5")]
[System.CLSCompliant(false)]
public interface Iuppaal_CListener : IParseTreeListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.compilationUnit"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterCompilationUnit([NotNull] uppaal_CParser.CompilationUnitContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.compilationUnit"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitCompilationUnit([NotNull] uppaal_CParser.CompilationUnitContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.translationUnit"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterTranslationUnit([NotNull] uppaal_CParser.TranslationUnitContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.translationUnit"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitTranslationUnit([NotNull] uppaal_CParser.TranslationUnitContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.functionDefinition"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFunctionDefinition([NotNull] uppaal_CParser.FunctionDefinitionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.functionDefinition"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFunctionDefinition([NotNull] uppaal_CParser.FunctionDefinitionContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.arrayDecl"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterArrayDecl([NotNull] uppaal_CParser.ArrayDeclContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.arrayDecl"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitArrayDecl([NotNull] uppaal_CParser.ArrayDeclContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.fieldDecl"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFieldDecl([NotNull] uppaal_CParser.FieldDeclContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.fieldDecl"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFieldDecl([NotNull] uppaal_CParser.FieldDeclContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.declarator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterDeclarator([NotNull] uppaal_CParser.DeclaratorContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.declarator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitDeclarator([NotNull] uppaal_CParser.DeclaratorContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.structDeclarator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterStructDeclarator([NotNull] uppaal_CParser.StructDeclaratorContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.structDeclarator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitStructDeclarator([NotNull] uppaal_CParser.StructDeclaratorContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.typeSpecifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterTypeSpecifier([NotNull] uppaal_CParser.TypeSpecifierContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.typeSpecifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitTypeSpecifier([NotNull] uppaal_CParser.TypeSpecifierContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.initTypeSpecifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterInitTypeSpecifier([NotNull] uppaal_CParser.InitTypeSpecifierContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.initTypeSpecifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitInitTypeSpecifier([NotNull] uppaal_CParser.InitTypeSpecifierContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.parameters"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterParameters([NotNull] uppaal_CParser.ParametersContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.parameters"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitParameters([NotNull] uppaal_CParser.ParametersContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.parameter"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterParameter([NotNull] uppaal_CParser.ParameterContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.parameter"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitParameter([NotNull] uppaal_CParser.ParameterContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.block"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterBlock([NotNull] uppaal_CParser.BlockContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.block"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitBlock([NotNull] uppaal_CParser.BlockContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.statement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterStatement([NotNull] uppaal_CParser.StatementContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.statement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitStatement([NotNull] uppaal_CParser.StatementContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.forLoop"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterForLoop([NotNull] uppaal_CParser.ForLoopContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.forLoop"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitForLoop([NotNull] uppaal_CParser.ForLoopContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.iteration"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIteration([NotNull] uppaal_CParser.IterationContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.iteration"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIteration([NotNull] uppaal_CParser.IterationContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.whileLoop"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterWhileLoop([NotNull] uppaal_CParser.WhileLoopContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.whileLoop"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitWhileLoop([NotNull] uppaal_CParser.WhileLoopContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.ifStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIfStatement([NotNull] uppaal_CParser.IfStatementContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.ifStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIfStatement([NotNull] uppaal_CParser.IfStatementContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.returnStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterReturnStatement([NotNull] uppaal_CParser.ReturnStatementContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.returnStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitReturnStatement([NotNull] uppaal_CParser.ReturnStatementContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.initializer"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterInitializer([NotNull] uppaal_CParser.InitializerContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.initializer"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitInitializer([NotNull] uppaal_CParser.InitializerContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterExpression([NotNull] uppaal_CParser.ExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitExpression([NotNull] uppaal_CParser.ExpressionContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.arguments"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterArguments([NotNull] uppaal_CParser.ArgumentsContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.arguments"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitArguments([NotNull] uppaal_CParser.ArgumentsContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.printArg"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterPrintArg([NotNull] uppaal_CParser.PrintArgContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.printArg"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitPrintArg([NotNull] uppaal_CParser.PrintArgContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.declarationSpecifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterDeclarationSpecifier([NotNull] uppaal_CParser.DeclarationSpecifierContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.declarationSpecifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitDeclarationSpecifier([NotNull] uppaal_CParser.DeclarationSpecifierContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.typeSpecifierF"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterTypeSpecifierF([NotNull] uppaal_CParser.TypeSpecifierFContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.typeSpecifierF"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitTypeSpecifierF([NotNull] uppaal_CParser.TypeSpecifierFContext context);

	/// <summary>
	/// Enter a parse tree produced by <see cref="uppaal_CParser.root"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterRoot([NotNull] uppaal_CParser.RootContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="uppaal_CParser.root"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitRoot([NotNull] uppaal_CParser.RootContext context);
}
#pragma warning restore 1591
#pragma warning restore 419
