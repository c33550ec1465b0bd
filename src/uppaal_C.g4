/*
 * The C-like language of UPPAAL declarations, guards, invariants and assignments,
 * in the shapes that Uppaal_CListener reads.
 */
grammar uppaal_C;

root
    : expression? EOF
    ;

compilationUnit
    : translationUnit? EOF
    ;

translationUnit
    : (functionDefinition | declarationSpecifier* (declarator | fieldDecl))+
    ;

declarationSpecifier
    : 'const'
    | 'urgent'
    | 'broadcast'
    ;

typeSpecifier
    : 'int'
    | 'bool'
    | 'clock'
    | 'chan'
    | Identifier
    ;

typeSpecifierF
    : 'void'
    | typeSpecifier
    ;

initTypeSpecifier
    : '-'? Number
    | 'true'
    | 'false'
    ;

declarator
    : typeSpecifier Identifier ';'
    | typeSpecifier Identifier '=' (initTypeSpecifier | initializer) ';'
    | 'int' '[' initTypeSpecifier ',' initTypeSpecifier ']' Identifier ('=' initTypeSpecifier)? ';'
    | 'struct' '{' structDeclarator '}' Identifier ';'
    | 'typedef' 'struct' '{' structDeclarator '}' Identifier ';'
    ;

structDeclarator
    : (declarator | fieldDecl)+
    ;

fieldDecl
    : typeSpecifier Identifier arrayDecl+ ';'
    ;

arrayDecl
    : '[' Number ']'
    ;

initializer
    : '{' (expression | initializer) (',' (expression | initializer))* '}'
    ;

functionDefinition
    : typeSpecifierF Identifier '(' parameters ')' block
    ;

parameters
    : (parameter (',' parameter)*)?
    ;

parameter
    : typeSpecifier Identifier
    | typeSpecifier '&' Identifier arrayDecl*
    ;

block
    : '{' statement* '}'
    ;

statement
    : declarationSpecifier* (declarator | fieldDecl)
    | expression ';'
    | iteration
    | ifStatement
    | returnStatement
    | 'print' '(' printArg ')' ';'
    ;

iteration
    : forLoop
    | whileLoop
    ;

forLoop
    : 'for' '(' expression ';' expression ';' expression ')' block
    ;

whileLoop
    : 'while' '(' expression ')' block
    ;

ifStatement
    : 'if' '(' expression ')' block ('else' block)?
    ;

returnStatement
    : 'return' expression? ';'
    ;

printArg
    : String ',' Identifier
    ;

arguments
    : expression (',' expression)*
    ;

expression
    : Identifier
    | Number
    | 'true'
    | 'false'
    | expression '.' Identifier '[' expression ']'
    | expression '.' Identifier
    | expression '[' expression ']'
    | expression '(' arguments ')'
    | expression '(' ')'
    | expression ('++' | '--')
    | ('++' | '--' | '!') expression
    | '(' expression ')'
    | expression ('*' | '/' | '%') expression
    | expression ('+' | '-') expression
    | expression ('<<' | '>>') expression
    | expression ('<' | '<=' | '>' | '>=') expression
    | expression ('==' | '!=') expression
    | expression '&' expression
    | expression '^' expression
    | expression '|' expression
    | expression ('&&' | 'and') expression
    | expression ('||' | 'or') expression
    | <assoc=right> expression '?' expression ':' expression
    | <assoc=right> expression '=' expression
    ;

Identifier
    : [a-zA-Z_] [a-zA-Z0-9_]*
    ;

Number
    : [0-9]+
    ;

String
    : '"' ~["\r\n]* '"'
    ;

Whitespace
    : [ \t\r\n]+ -> skip
    ;

LineComment
    : '//' ~[\r\n]* -> skip
    ;

BlockComment
    : '/*' .*? '*/' -> skip
    ;
