/*
 * delphi.y -- THE grammar of the Delphi dialect read by the three source passes of delphi2cs.
 *
 * Plain bison syntax, no C actions.  It exists only to build the parse tables of
 *   class Parser            (pass 0, types;            annotation key P)
 *   class ShiftReduceParser (pass 1, variables;        annotation key S)
 *   class CodeParser        (pass 2, code generation;  annotation key C)
 * from one LALR(1) automaton.  An annotation comment such as  P=169 S=169 C=168  after the
 * symbols of an alternative says which `case N:` of that parser's `switch (rule)` the
 * production triggers when it is reduced (missing key = no action in that pass).  Mid-rule
 * actions are empty nonterminals named m_*, placed where the action must run; they are the
 * same in all passes.  Several unit productions exist only to let the three passes put their
 * actions on different productions (for example type_decl / type_decl_body).
 *
 * Token codes: 256 + NN, NN as in PascalScanner's keyword table (VariableParser.ParseCodeNN);
 * characters are their own code.  NOTE: the scanner never produces the character '.', every
 * period is DOT (372); '@' and the directives deprecated/assembler/cdecl/overload/pascal/
 * safecall/stdcall are dropped by the scanner; repeated ';' collapse; comments (380) are
 * folded away by the lexer layer.
 *
 * Regenerate the tables with:   python3 tools/gentables.py tools/delphi.y
 * Check conflicts with:         bison --xml=/tmp/o.xml -Wcounterexamples tools/delphi.y
 *
 * Conflicts (%expect 2), both resolved by bison's default shift:
 *  - the classic dangling `else`: ELSE binds to the innermost IF, which is Delphi's rule;
 *  - `type T = (A = 1 ...` : after '(' IDENT the '=' is taken as an enum value, so an
 *    enumeration with explicit values works; a one-element `(A = 1)` or a subrange whose
 *    lower bound starts with `(Ident = ...` does not parse (never seen in practice).
 */

%token AND 257 AS 258 ASM 259 ARRAY 260 BEGIN_ 261 CASE 262 CLASS 263 CONST 264
%token CONSTRUCTOR 265 DESTRUCTOR 266 DISPINTERFACE 267 DIV 268 DEPRECATED 269 DO 270
%token DOWNTO 271 ELSE 272 END 273 EXCEPT 274 EXPORTS 275 FILE_ 276 FINALIZATION 277
%token FINALLY 278 FOR 279 FUNCTION 280 GOTO 281 IF 282 IMPLEMENTATION 283 IN 284
%token INHERITED 285 INLINE 286 INITIALIZATION 287 INTERFACE 288 IS 289 LABEL 290
%token LIBRARY 291 MOD 292 NIL 293 NOT 294 OBJECT 295 OF 296 ON 297 OR 298 OUT 299
%token PACKED 300 PROCEDURE 301 PROGRAM 302 PROPERTY 303 RAISE 304 RECORD 305 REF 306
%token REPEAT 307 RESOURCESTRING 308 SET 309 SHL 310 SHR 311 STRING 312 THEN 313
%token THREADVAR 314 TO 315 TRY 316 TYPE 317 UNIT 318 UNTIL 319 USES 320 VAR 321
%token WHILE 322 WITH 323 XOR 324
%token ABSOLUTE 325 ABSTRACT 326 ASSEMBLER 327 AT 328 AUTOMATED 329 CDECL 330
%token CONTAINS 331 DEFAULT 332 DISPID 333 DYNAMIC 334 EXPORT 335 EXTERNAL 336 FAR 337
%token FORWARD 338 IMPLEMENTS 339 INTERRUPT 340 MESSAGE 341 NEAR 342 NODEFAULT 343
%token OVERLOAD 344 OVERRIDE 345 PACKAGE 346 PASCAL 347 PRIVATE 348 PROTECTED 349
%token PUBLIC 350 PUBLISHED 351 READ 352 READONLY 353 REGISTER 354 REINTRODUCE 355
%token REQUIRES 356 RESIDENT 357 SAFECALL 358 STDCALL 359 STORED 360 VIRTUAL 361
%token WRITE 362 WRITEONLY 363
%token ASSIGN 364 DOTDOT 365 GE 366 LE 367 NE 368 IDENT 370 DOT 372 PLATFORM 374
%token NUMBER 375 STRINGLIT 376 TRUE_ 377 FALSE_ 378 LOCAL 379 COMMENT 380
%token STRICT 381 STATIC 382 SEALED 383

%expect 2
%start goal

%%

/* ------------------------------------------------------------------ files */

goal
    : file                                              /* P=1 S=1 C=1 */
    ;

file
    : program_file
    | library_file
    | package_file
    | unit_file
    ;

program_file
    : program_header puses_opt decl_list compound DOT   /* C=41 */
    | program_header puses_opt decl_list END DOT
    ;

program_header
    : PROGRAM IDENT prog_params ';'                     /* P=34 S=34 C=34 */
    | PROGRAM IDENT ';'                                 /* P=35 S=35 C=35 */
    ;

prog_params
    : '(' hdr_idlist ')'
    ;

hdr_idlist
    : hdr_id                                            /* P=38 C=38 */
    | hdr_idlist ',' hdr_id                             /* P=39 C=39 */
    ;

hdr_id
    : IDENT                                             /* P=40 C=40 */
    ;

library_file
    : library_header puses_opt decl_list compound DOT   /* C=15 */
    | library_header puses_opt decl_list END DOT
    ;

library_header
    : LIBRARY IDENT ';'                                 /* P=14 S=14 C=14 */
    ;

package_file
    : package_header requires_opt puses_opt END DOT
    ;

package_header
    : PACKAGE IDENT ';'                                 /* P=7 S=7 C=7 */
    ;

requires_opt
    : %empty
    | REQUIRES req_list ';'
    ;

req_list
    : IDENT
    | req_list ',' IDENT
    ;

unit_file
    : unit_header interface_part implementation_part unit_end
    ;

unit_header
    : UNIT IDENT ';'                                    /* P=58 S=58 C=59 */
    ;

interface_part
    : INTERFACE uses_opt intf_decl_list
    ;

implementation_part
    : IMPLEMENTATION uses_opt decl_list
    ;

unit_end
    : END DOT
    | INITIALIZATION m_init stmt_list END DOT           /* C=65 */
    | INITIALIZATION m_init stmt_list FINALIZATION m_final stmt_list END DOT   /* C=66 */
    | compound DOT                                      /* C=518 */
    ;

m_init
    : %empty                                            /* C=68 */
    ;

m_final
    : %empty                                            /* C=69 */
    ;

/* uses: the unit form (interface/implementation/requires) and the program form, which
   also takes `Name in 'file.pas'` (and serves `contains` of packages) */

uses_opt
    : %empty
    | USES uses_list ';'                                /* P=47 */
    ;

uses_list
    : uses_list ',' uses_item                           /* P=48 */
    | uses_item                                         /* P=49 */
    ;

uses_item
    : IDENT                                             /* P=50 */
    ;

puses_opt
    : %empty
    | USES puses_list ';'                               /* P=52 */
    | CONTAINS puses_list ';'                           /* P=52 */
    ;

puses_list
    : puses_list ',' puses_item                         /* P=53 */
    | puses_item                                        /* P=54 */
    ;

puses_item
    : IDENT                                             /* P=55 */
    | IDENT IN STRINGLIT                                /* P=56 */
    ;

/* ------------------------------------------------------------------ declaration sections */

intf_decl_list
    : %empty
    | intf_decl_list intf_decl
    ;

intf_decl
    : const_section
    | resourcestring_section
    | type_section
    | var_section
    | exports_section
    | attr_sect
    | proc_head decl_rest
    | func_head decl_rest
    | cd_head decl_rest
    | ext_routine
    ;

decl_list
    : %empty
    | decl_list decl_item
    ;

decl_item
    : const_section
    | resourcestring_section
    | type_section
    | var_section
    | label_section
    | exports_section
    | attr_sect
    | impl_routine
    | ext_routine
    ;

label_section
    : LABEL label_list ';'
    ;

label_list
    : label_name
    | label_list ',' label_name
    ;

label_name
    : IDENT
    | NUMBER
    ;

exports_section
    : EXPORTS export_list ';'
    ;

export_list
    : export_item
    | export_list ',' export_item
    ;

export_item
    : IDENT
    | IDENT IDENT cexpr
    ;

/* const and resourcestring */

const_section
    : CONST const_decls
    ;

const_decls
    : const_decl
    | const_decls const_decl
    ;

const_decl
    : const_def ';'
    ;

const_def
    : IDENT '=' cexpr                                   /* S=95 C=94 */
    | IDENT ':' type_def '=' tconst                     /* S=116 C=115 */
    ;

resourcestring_section
    : RESOURCESTRING rs_decls
    ;

rs_decls
    : rs_decl
    | rs_decls rs_decl
    ;

rs_decl
    : rs_def ';'
    ;

rs_def
    : IDENT '=' cexpr                                   /* S=115 C=114 */
    ;

/* typed constant values: expressions, ( a, b, c ) arrays and ( f: v; g: w ) records */

tconst
    : cexpr
    | '(' tarr_list ')'                                 /* C=159 */
    | '(' rec_items semi_opt ')'                        /* C=162 */
    ;

tarr_list
    : tarr_first tarr_next
    | tarr_list tarr_next
    ;

tarr_first
    : tconst                                            /* C=160 */
    ;

tarr_next
    : ',' tconst                                        /* C=161 */
    ;

rec_items
    : rec_item                                          /* C=163 */
    | rec_items ';' rec_item                            /* C=164 */
    ;

rec_item
    : IDENT ':' tconst
    ;

semi_opt
    : %empty
    | ';'
    ;

/* var and threadvar */

var_section
    : VAR var_decls
    | THREADVAR var_decls
    ;

var_decls
    : var_decl
    | var_decls var_decl
    ;

var_decl
    : var_core var_init ';'                             /* C=442 */
    ;

var_core
    : var_idlist ':' type_def                           /* S=430 */
    ;

var_init
    : var_noinit                                        /* C=450 */
    | '=' tconst
    ;

var_noinit
    : %empty
    | ABSOLUTE IDENT
    ;

var_idlist
    : var_id                                            /* S=432 C=447 */
    | var_idlist ',' var_id                             /* S=433 C=448 */
    ;

var_id
    : IDENT                                             /* S=434 C=449 */
    ;

/* ------------------------------------------------------------------ types */

type_section
    : TYPE type_decls
    ;

type_decls
    : type_decl
    | type_decls type_decl
    ;

type_decl
    : type_decl_body                                    /* P=169 S=169 */
    ;

type_decl_body
    : type_head type_def ';'                            /* C=168 */
    | type_head struct_def ';'                          /* C=169 */
    ;

type_head
    : IDENT '='                                         /* P=170 S=170 C=170 */
    ;

type_def
    : type_ref
    | subrange
    | enum_type
    | array_type
    | set_type
    | file_type
    | ref_type                                          /* S=178 */
    | string_type
    | record_type
    | proc_type
    | PACKED record_type
    | PACKED array_type
    | PACKED set_type
    | PACKED file_type
    | TYPE type_ref
    | '(' cexpr ')'                                     /* S=182 C=182 */
    ;

ref_type
    : '^' type_ref
    | CLASS OF type_ref
    ;

type_ref
    : type_name                                         /* S=179 */
    ;

type_name
    : IDENT
    | STRING
    ;

subrange
    : csexpr DOTDOT csexpr                              /* S=180 C=180 */
    ;

string_type
    : STRING '[' cexpr ']'                              /* S=232 */
    ;

enum_type
    : '(' enum_list ')'                                 /* S=181 */
    ;

enum_list
    : enum_first enum_next
    | enum_list enum_next
    ;

enum_next
    : ',' enum_item                                     /* S=186 */
    ;

enum_first
    : enum_item                                         /* S=185 */
    ;

enum_item
    : IDENT                                             /* S=187 */
    | IDENT '=' cexpr                                   /* S=189 C=190 */
    ;

array_type
    : ARRAY '[' index_list ']' OF type_def              /* S=197 */
    | ARRAY OF type_def                                 /* S=198 */
    | ARRAY OF CONST
    ;

index_list
    : index_type                                        /* S=200 */
    | index_list ',' index_type                         /* S=201 */
    ;

index_type
    : type_ref
    | subrange
    | enum_type
    | '(' cexpr ')'
    ;

set_type
    : SET OF type_def                                   /* S=183 */
    ;

file_type
    : FILE_ OF IDENT                                    /* S=231 */
    | FILE_                                             /* S=230 */
    ;

proc_type
    : proc_type_head formal_params result_opt of_object_opt   /* S=229 */
    ;

proc_type_head
    : PROCEDURE                                         /* S=242 */
    | FUNCTION                                          /* S=243 */
    ;

result_opt
    : %empty
    | ':' result_type
    ;

of_object_opt
    : %empty
    | OF OBJECT
    ;

/* records */

record_type
    : record_start field_list variant_opt END           /* S=203 C=204 */
    ;

record_start
    : RECORD                                            /* S=202 C=203 */
    ;

field_list
    : %empty
    | field_list field_decl
    ;

field_decl
    : field_core ';'
    | field_core
    ;

field_core
    : rf_idlist ':' type_def                            /* S=212 C=213 */
    ;

rf_idlist
    : rf_id                                             /* S=213 C=214 */
    | rf_idlist ',' rf_id                               /* S=214 C=215 */
    ;

rf_id
    : IDENT                                             /* P=215 S=215 C=216 */
    ;

variant_opt
    : %empty
    | CASE IDENT ':' IDENT OF variant_list
    | CASE IDENT OF variant_list
    ;

variant_list
    : variant
    | variant_list ';' variant
    | variant_list ';'
    ;

variant
    : variant_labels ':' '(' field_list variant_opt ')'
    ;

variant_labels
    : cexpr
    | variant_labels ',' cexpr
    ;

/* classes, objects and interfaces */

struct_def
    : class_start heritage_opt class_body END
    | class_start heritage_opt
    | obj_start obj_heritage_opt obj_body END
    | intf_start intf_heritage_opt guid_opt intf_members END
    | intf_start intf_heritage_opt
    ;

obj_start
    : OBJECT                                            /* P=249 S=249 C=250 */
    ;

class_start
    : CLASS                                             /* P=284 S=284 C=285 */
    | CLASS class_mod                                   /* P=285 S=285 C=286 */
    ;

obj_heritage_opt
    : %empty
    | '(' obj_parent ')'                                /* S=259 */
    ;

obj_parent
    : IDENT                                             /* S=260 */
    ;

obj_body
    : %empty
    | obj_body obj_member
    ;

obj_member
    : of_decl
    | od_method
    | visibility
    ;

of_decl
    : of_idlist ':' type_def ';'                        /* S=261 C=262 */
    ;

of_idlist
    : of_id                                             /* S=262 C=263 */
    | of_idlist ',' of_id                               /* S=263 C=264 */
    ;

of_id
    : IDENT                                             /* S=264 C=265 */
    ;

od_method
    : any_head ';' mdirs                                /* P=265 S=265 C=266 */
    ;

any_head
    : cd_head
    | proc_head
    | func_head
    ;

intf_heritage_opt
    : %empty
    | '(' intf_parent ')'                               /* S=405 */
    ;

intf_parent
    : IDENT                                             /* S=409 */
    ;

class_mod
    : SEALED
    | ABSTRACT
    ;

intf_start
    : INTERFACE                                         /* P=403 S=403 C=415 */
    | DISPINTERFACE                                     /* P=408 S=408 C=420 */
    ;

heritage_opt
    : %empty
    | '(' heritage_list ')'                             /* S=288 */
    ;

heritage_list
    : cf2_id                                            /* S=290 */
    | heritage_list ',' cf2_id                          /* S=291 */
    ;

guid_opt
    : %empty
    | '[' STRINGLIT ']'
    | '[' IDENT ']'
    ;

class_body
    : member_list1 vis_sections
    ;

vis_sections
    : %empty
    | vis_sections vis_section
    ;

vis_section
    : visibility member_list1
    ;

visibility
    : PRIVATE
    | PROTECTED
    | PUBLIC
    | PUBLISHED
    | AUTOMATED
    | STRICT PRIVATE
    | STRICT PROTECTED
    ;

member_list1
    : %empty
    | member_list1 member1
    ;

member1
    : cf2_decl
    | member
    ;

member
    : method_decl
    | property_decl
    | attr_sect
    | class_var_head cf2_decl
    | VAR cf2_decl
    | PROCEDURE IDENT '=' IDENT ';'                     /* S=422 C=436 */
    | FUNCTION IDENT '=' IDENT ';'                      /* S=423 C=437 */
    ;

class_var_head
    : CLASS VAR                                         /* S=307 C=322 */
    ;

cf2_decl
    : cf2_idlist ':' type_def ';'                       /* S=308 C=323 */
    ;

cf2_idlist
    : cf2_id                                            /* S=309 C=324 */
    | cf2_idlist ',' cf2_id                             /* S=310 C=325 */
    ;

cf2_id
    : IDENT                                             /* S=311 C=326 */
    ;

method_decl
    : cd_head ';' mdirs                                 /* P=313 S=313 C=328 */
    | proc_head ';' mdirs                               /* P=314 S=314 C=329 */
    | func_head ';' mdirs                               /* P=315 S=315 C=331 */
    | cm_head ';' mdirs                                 /* P=316 S=316 C=332 */
    ;

cm_head
    : CLASS mhead                                       /* S=190 */
    ;

mhead
    : proc_head
    | func_head
    ;

mdirs
    : %empty
    | mdirs mdir ';'
    ;

mdir
    : VIRTUAL
    | DYNAMIC
    | OVERRIDE                                          /* P=338 */
    | ABSTRACT                                          /* P=345 */
    | REINTRODUCE
    | STATIC
    | INLINE
    | EXPORT
    | FAR
    | NEAR
    | REGISTER
    | PLATFORM
    | LOCAL
    | SEALED
    | MESSAGE cexpr
    | DISPID cexpr
    ;

intf_members
    : %empty
    | intf_members intf_member
    ;

intf_member
    : proc_head ';' mdirs                               /* P=415 S=415 C=429 */
    | func_head ';' mdirs                               /* P=416 S=416 C=430 */
    | property_decl
    ;

/* properties */

property_decl
    : prop_head prop_specs ';'                          /* S=357 */
    | prop_head prop_specs ';' DEFAULT ';'              /* S=358 */
    | prop_name prop_specs ';'
    ;

prop_head
    : prop_name prop_params_opt ':' type_ref
    ;

prop_name
    : PROPERTY IDENT                                    /* S=354 C=364 */
    | CLASS prop_name
    ;

prop_params_opt
    : %empty
    | '[' pp_groups ']'
    ;

pp_groups
    : pp_group
    | pp_groups ';' pp_group
    ;

pp_group
    : pp_idlist ':' type_ref                            /* S=366 */
    | CONST pp_idlist ':' type_ref
    | VAR pp_idlist ':' type_ref
    ;

pp_idlist
    : pp_id                                             /* S=370 */
    | pp_idlist ',' pp_id                               /* S=371 */
    ;

pp_id
    : IDENT                                             /* S=372 */
    ;

prop_specs
    : %empty
    | prop_specs prop_spec
    ;

prop_spec
    : IDENT cexpr                                       /* C=371 */
    | NODEFAULT                                         /* C=394 */
    | STORED cexpr                                      /* C=395 */
    | READONLY                                          /* C=396 */
    | WRITEONLY                                         /* C=397 */
    | DEFAULT cexpr                                     /* C=398 */
    | READ IDENT                                        /* C=400 */
    | WRITE IDENT                                       /* C=401 */
    | IMPLEMENTS IDENT                                  /* C=406 */
    | DISPID cexpr
    ;

/* ------------------------------------------------------------------ routines */

rname
    : IDENT
    | REGISTER
    ;

cd_head
    : ctor_name formal_params
    | dtor_name formal_params
    ;

ctor_name
    : CONSTRUCTOR rname                                 /* P=272 S=272 C=273 */
    ;

dtor_name
    : DESTRUCTOR rname                                  /* P=275 S=275 C=276 */
    ;

proc_head
    : proc_name formal_params
    ;

func_head
    : func_name fparams ':' result_type                 /* S=459 */
    | func_name ':' result_type                         /* S=460 */
    | func_name formal_params
    ;

proc_name
    : PROCEDURE rname                                   /* P=456 S=456 C=473 */
    ;

func_name
    : FUNCTION rname                                    /* P=458 S=458 C=477 */
    ;

result_type
    : type_ref
    ;

formal_params
    : %empty                                            /* S=518 C=537 */
    | fparams                                           /* S=517 C=536 */
    ;

fparams
    : '(' ')'
    | '(' param_groups ')'
    ;

param_groups
    : param_group
    | param_groups ';' param_group
    ;

param_group
    : param_idlist ':' param_type_def                   /* S=505 C=524 */
    | VAR param_idlist ':' param_type_def               /* S=506 C=525 */
    | OUT param_idlist ':' param_type_def               /* S=507 C=526 */
    | VAR param_idlist                                  /* S=508 C=527 */
    | OUT param_idlist                                  /* S=509 C=528 */
    | CONST param_idlist                                /* S=512 C=531 */
    | CONST param_idlist ':' param_type_def             /* S=513 C=532 */
    ;

param_type_def
    : param_type
    | param_type '=' cexpr
    ;

param_type
    : ptype_name                                        /* S=522 */
    | ARRAY OF type_ref                                 /* S=525 */
    | ARRAY OF CONST                                    /* S=526 */
    ;

ptype_name
    : IDENT
    | STRING
    | FILE_
    ;

param_idlist
    : param_id                                          /* S=519 C=538 */
    | param_idlist ',' param_id                         /* S=520 C=539 */
    ;

param_id
    : IDENT                                             /* S=521 C=540 */
    ;

/* declaration-only headings: the interface section, and forward/external routines */

decl_rest
    : decl_rest_in                                      /* P=111 S=111 C=110 */
    ;

decl_rest_in
    : ';' rdirs
    | ';' rdirs fwd_dir ';' rdirs
    ;

impl_routine
    : cd_head body_rest                                 /* P=442 S=442 C=457 */
    | proc_head body_rest                               /* P=443 S=443 C=458 */
    | func_head body_rest                               /* P=442 S=450 C=465 */
    | cm_head body_rest                                 /* P=443 S=451 C=466 */
    | cd_head nobody_rest
    | proc_head nobody_rest
    | func_head nobody_rest
    | cm_head nobody_rest
    ;

/* external routines are emitted in pass 0 like routines with a body (EndBlockAndEmit), so
   that pass 2 finds their writer and makes a DllImport of it */
ext_routine
    : cd_head ext_rest                                  /* P=450 */
    | proc_head ext_rest                                /* P=450 */
    | func_head ext_rest                                /* P=450 */
    | cm_head ext_rest                                  /* P=450 */
    ;

body_rest
    : ';' rdirs routine_body ';'
    ;

nobody_rest
    : ';' rdirs fwd_dir ';' rdirs                       /* P=112 S=112 C=111 */
    ;

ext_rest
    : ';' rdirs ext_dir ';' rdirs                       /* S=318 C=432 */
    ;

fwd_dir
    : FORWARD                                           /* P=482 */
    ;

ext_dir
    : EXTERNAL                                          /* C=505 */
    | EXTERNAL cexpr                                    /* C=506 */
    | EXTERNAL cexpr IDENT cexpr                        /* C=507 */
    ;

rdirs
    : %empty
    | rdirs rdir ';'
    ;

rdir
    : INLINE
    | REGISTER
    | EXPORT
    | FAR
    | NEAR
    | PLATFORM
    | LOCAL
    | INTERRUPT
    | VIRTUAL
    | OVERRIDE
    | STATIC
    | REINTRODUCE
    ;

routine_body
    : decl_list compound
    | decl_list ASM
    ;

/* ------------------------------------------------------------------ attributes */

attr_sect
    : '[' attr_target attr_name attr_args ']'           /* C=714 */
    | '[' attr_name attr_args ']'                       /* C=715 */
    ;

attr_target
    : IDENT ':'                                         /* C=716 */
    ;

attr_name
    : IDENT                                             /* C=718 */
    ;

attr_args
    : %empty                                            /* C=722 */
    | '(' attr_arglist ')'                              /* C=723 */
    ;

attr_arglist
    : cexpr                                             /* C=729 */
    | attr_arglist ',' cexpr                            /* C=730 */
    ;

/* ------------------------------------------------------------------ statements */

compound
    : begin_kw stmt_list END
    ;

begin_kw
    : BEGIN_                                            /* C=570 */
    ;

stmt_list
    : statement
    | stmt_list ';' statement
    ;

statement
    : %empty
    | label_def statement
    | simple_stmt
    | compound
    | if_stmt
    | case_stmt
    | repeat_stmt
    | while_stmt
    | for_stmt
    | with_stmt
    | try_stmt
    | raise_stmt
    | ASM
    ;

label_def
    : label_name ':'                                    /* C=548 */
    ;

simple_stmt
    : designator ASSIGN expr                            /* C=565 */
    | designator                                        /* C=566 */
    | GOTO label_name                                   /* C=567 */
    | INHERITED                                         /* C=610 */
    ;

if_stmt
    : IF expr THEN m_if statement else_opt              /* C=554 */
    ;

m_if
    : %empty                                            /* C=574 */
    ;

else_opt
    : %empty
    | ELSE m_else statement
    ;

m_else
    : %empty                                            /* C=575 */
    ;

case_stmt
    : CASE expr OF m_case case_items case_else END      /* C=580 */
    | CASE expr OF m_case case_items END                /* C=581 */
    ;

m_case
    : %empty                                            /* C=582 */
    ;

case_items
    : case_item
    | case_items ';' case_item
    ;

case_item
    : %empty
    | case_labels ':' m_case_label statement            /* C=586 */
    ;

m_case_label
    : %empty                                            /* C=587 */
    ;

case_labels
    : case_label                                        /* C=588 */
    | case_labels ',' case_label                        /* C=589 */
    ;

case_label
    : expr
    | expr DOTDOT expr                                  /* C=591 */
    ;

case_else
    : ELSE m_case_else stmt_list                        /* C=592 */
    ;

m_case_else
    : %empty                                            /* C=593 */
    ;

repeat_stmt
    : REPEAT m_repeat stmt_list UNTIL expr              /* C=594 */
    ;

m_repeat
    : %empty                                            /* C=595 */
    ;

while_stmt
    : WHILE expr DO m_while statement                   /* C=596 */
    ;

m_while
    : %empty                                            /* C=597 */
    ;

for_stmt
    : for_head DO statement                             /* C=599 */
    ;

for_head
    : FOR IDENT ASSIGN for_bounds                       /* C=598 */
    ;

for_bounds
    : expr TO expr                                      /* C=600 */
    | expr DOWNTO expr                                  /* C=601 */
    ;

with_stmt
    : WITH with_list DO statement                       /* C=603 */
    ;

with_list
    : expr                                              /* C=609 */
    | with_list ',' expr                                /* C=607 */
    ;

try_stmt
    : TRY m_try stmt_list FINALLY m_finally stmt_list END   /* C=613 */
    | TRY m_try stmt_list EXCEPT m_except except_body END   /* C=614 */
    ;

m_try
    : %empty                                            /* C=612 */
    ;

m_finally
    : %empty                                            /* C=615 */
    ;

m_except
    : %empty                                            /* C=616 */
    ;

except_body
    : stmt_list
    | handlers semi_opt
    | handlers semi_opt ELSE m_catch_all stmt_list      /* C=625 */
    ;

m_catch_all
    : %empty                                            /* C=624 */
    ;

handlers
    : handler
    | handlers ';' handler
    ;

handler
    : on_head DO statement                              /* C=623 */
    ;

on_head
    : ON on_type                                        /* S=587 C=626 */
    | ON on_var ':' on_type                             /* S=588 C=627 */
    ;

on_type
    : IDENT                                             /* S=589 */
    ;

on_var
    : IDENT                                             /* S=590 */
    ;

raise_stmt
    : RAISE                                             /* C=631 */
    | raise_val
    | raise_val AT expr
    ;

/* the throw is written before the address after AT is read (it is not used) */
raise_val
    : RAISE expr                                        /* C=632 */
    ;

/* ------------------------------------------------------------------ statement expressions */

expr
    : expr relop sexpr                                  /* C=654 */
    | sexpr                                             /* C=628 */
    ;

sexpr
    : sexpr addop term                                  /* C=678 */
    | term                                              /* C=629 */
    ;

term
    : term mulop factor                                 /* C=680 */
    | factor                                            /* C=636 */
    ;

factor
    : designator                                        /* C=681 */
    | literal                                           /* C=637 */
    | string_lit
    | NIL                                               /* C=685 */
    | NOT factor                                        /* C=687 */
    | sign factor                                       /* C=688 */
    | '[' set_elems_opt ']'                             /* C=684 */
    ;

designator
    : IDENT                                             /* C=640 */
    | INHERITED IDENT                                   /* C=641 */
    | '(' expr ')'                                      /* C=644 */
    | designator suffix                                 /* C=643 */
    ;

suffix
    : '[' args ']'                                      /* C=645 */
    | '(' args_opt ')'                                  /* C=648 */
    | '^'                                               /* C=646 */
    | DOT IDENT                                         /* C=647 */
    ;

args_opt
    : %empty                                            /* C=649 */
    | args
    ;

args
    : set_elem                                          /* C=651 */
    | args ',' set_elem                                 /* C=652 */
    ;

set_elems_opt
    : %empty                                            /* C=689 */
    | set_elems
    ;

set_elems
    : set_elem                                          /* C=691 */
    | set_elems ',' set_elem                            /* C=692 */
    ;

/* set elements, and (through args) the `x:width:decimals` arguments of write/writeln: MakeRange
   folds the width into the value's node, so each argument stays one node (the width is dropped) */
set_elem
    : expr
    | expr DOTDOT expr                                  /* C=694 */
    | set_elem ':' expr                                 /* C=694 */
    ;

/* ------------------------------------------------------------------ constant expressions */

cexpr
    : cexpr relop csexpr                                /* C=118 */
    | csexpr                                            /* S=134 C=133 */
    ;

csexpr
    : csexpr addop cterm                                /* C=120 */
    | cterm                                             /* S=135 C=134 */
    ;

cterm
    : cterm mulop cfactor                               /* C=122 */
    | cfactor                                           /* C=137 */
    ;

cfactor
    : cdesig                                            /* C=123 */
    | literal                                           /* C=138 */
    | string_lit
    | NIL                                               /* C=126 */
    | NOT cfactor                                       /* C=130 */
    | sign cfactor                                      /* C=131 */
    | '[' cset_elems ']'                                /* C=132 */
    | '[' ']'                                           /* C=158 */
    ;

cdesig
    : IDENT
    | '(' cexpr ')'
    | cdesig csuffix                                    /* C=135 */
    ;

csuffix
    : '[' cidx ']'                                      /* C=136 */
    | '(' cargs_opt ')'                                 /* C=139 */
    | '^'
    | DOT IDENT                                         /* C=642 */
    ;

cargs_opt
    : %empty                                            /* C=144 */
    | cargs                                             /* C=145 */
    ;

cargs
    : cexpr                                             /* C=140 */
    | cargs ',' cexpr                                   /* C=141 */
    ;

cidx
    : cexpr                                             /* C=142 */
    | cidx ',' cexpr                                    /* C=143 */
    ;

cset_elems
    : cset_elem                                         /* C=146 */
    | cset_elems ',' cset_elem                          /* C=147 */
    ;

cset_elem
    : cexpr
    | cexpr DOTDOT cexpr                                /* C=149 */
    ;

/* ------------------------------------------------------------------ shared leaves */

literal
    : NUMBER                                            /* C=150 */
    | TRUE_                                             /* C=151 */
    | FALSE_                                            /* C=152 */
    ;

string_lit
    : STRINGLIT                                         /* C=695 */
    ;

sign
    : '+'                                               /* C=153 */
    | '-'                                               /* C=154 */
    ;

relop
    : '>'                                               /* C=657 */
    | '<'                                               /* C=658 */
    | LE                                                /* C=659 */
    | GE                                                /* C=660 */
    | NE                                                /* C=661 */
    | IN                                                /* C=662 */
    | IS                                                /* C=663 */
    | '='                                               /* C=665 */
    ;

addop
    : '+'                                               /* C=666 */
    | '-'                                               /* C=667 */
    | OR                                                /* C=668 */
    | XOR                                               /* C=669 */
    ;

mulop
    : '*'                                               /* C=670 */
    | '/'                                               /* C=671 */
    | DIV                                               /* C=672 */
    | MOD                                               /* C=673 */
    | AND                                               /* C=674 */
    | SHL                                               /* C=675 */
    | SHR                                               /* C=676 */
    | AS                                                /* C=664 */
    ;

%%
