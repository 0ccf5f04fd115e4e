#!/usr/bin/env python3
"""Build the classic AT&T yacc tables of the three parser drivers from one bison grammar.

Usage:  python3 tools/gentables.py tools/delphi.y [-o OUTDIR] [--src SRCDIR]
Writes OUTDIR/Parser.Tables.cs, ShiftReduceParser.Tables.cs and CodeParser.Tables.cs (OUTDIR and
SRCDIR default to the src/ folder next to tools/).

Grammar conventions: plain bison, no C actions, tokens with explicit codes (256 + NN), and an
optional comment `/* P=34 S=35 C=34 */` anywhere inside an alternative (before its `|` or `;`)
giving the `case` number of that production in class Parser (P), ShiftReduceParser (S), CodeParser (C).
Unannotated productions get numbers no `case` of that driver uses.  Two productions may share a
number only if they have the same lhs and length.  The k-th alternative of the file must be bison's
rule k (checked against bison's XML).  Every table is checked by replaying the drivers' lookups.
"""
import argparse, collections, os, re, subprocess, sys, tempfile
import xml.etree.ElementTree as ET

YYFLAG, ERRCODE, MAXDEPTH = -1000, 256, 10000
# key, class, driver file, [yyexca, yyact, yypact, yypgo, yyr1, yyr2, yychk, yydef],
#                          [YYERRCODE, YYLAST, YYMAXDEPTH, YYFLAG]
PASSES = [
    ('P', 'Parser', 'ParserBase.cs',
     'ExceptionTable ActionTable ActionBase GotoOffset RuleLhs RuleLength CheckTable DefaultAction',
     'ErrorToken TableLength StackSize ShiftThreshold'),
    ('S', 'ShiftReduceParser', 'ShiftReduceParser.cs',
     'ExceptionActions ParseTable ShiftIndex GotoIndex RuleLhs RuleLength CheckTable DefaultActions',
     'ErrorToken TableSize StackDepth ReduceThreshold'),
    ('C', 'CodeParser', 'CodeParser.cs',
     'ReduceLookup NextState ActionBase GotoBase RuleSymbol RuleLength CheckTable DefaultAction',
     'ErrorSymbol TableLength StackSize ShiftThreshold'),
]


def die(msg):
    sys.exit('gentables: error: ' + msg)


# ---------------------------------------------------------------- grammar file: annotations
TOK = re.compile(r"""(?P<ws>\s+)|(?P<com>/\*.*?\*/|//[^\n]*)|(?P<chr>'(?:\\.|[^'\\\n])+')
  |(?P<str>"(?:\\.|[^"\\\n])*")|(?P<dir>%[\w-]+)|(?P<id>[A-Za-z_.][\w.]*)|(?P<ref>\[[\w.]*\])
  |(?P<p>[:|;])|(?P<bad>.)""", re.S | re.X)


def read_alternatives(path):
    """[(lhs, [rhs...], {key: case}, line)] in file order, i.e. bison rule 1, 2, ..."""
    text = open(path, encoding='utf-8').read()
    marks = list(re.finditer(r'^%%[ \t]*$', text, flags=re.M))
    if not marks:
        die('%s: no %%%% line' % path)
    rules = text[:marks[1].start()] if len(marks) > 1 else text
    alias = dict(re.findall(r'([A-Za-z_.][\w.]*)(?:\s+\d+)?\s+("(?:\\.|[^"\\\n])*")', text[:marks[0].start()]))
    toks = [(m.lastgroup, m.group(), rules.count('\n', 0, m.start()) + 1)
            for m in TOK.finditer(rules, marks[0].end()) if m.lastgroup != 'ws']
    alts, cur, i = [], None, 0
    while i < len(toks):
        kind, s, ln = toks[i]
        nxt = [t for t in toks[i + 1:i + 3] if t[0] != 'com']
        if kind == 'id' and nxt and (nxt[0][1] == ':' or nxt[0][0] == 'ref' and len(nxt) > 1 and nxt[1][1] == ':'):
            cur = (s, [], {}, ln); alts.append(cur)           # new rule "lhs :"
            i = toks.index(nxt[0 if nxt[0][1] == ':' else 1], i) + 1
            continue
        if kind == 'com':
            notes = re.findall(r'\b([PSC])\s*=\s*(\d+)', s)
            if notes and cur is None:
                die('line %d: annotation %s outside any alternative' % (ln, s))
            for k, n in notes:
                if k in cur[2] or int(n) == 0:
                    die('line %d: %s given twice for one alternative, or 0' % (ln, k))
                cur[2][k] = int(n)
        elif kind == 'p':
            if cur is None:
                die('line %d: unexpected %s' % (ln, s))
            cur = (cur[0], [], {}, ln) if s == '|' else None
            if s == '|':
                alts.append(cur)
        elif kind in ('id', 'chr', 'str'):
            if cur is None:
                die('line %d: symbol %s outside a rule' % (ln, s))
            cur[1].append(alias.get(s, s))              # bison names a token by its alias
        elif kind == 'dir' and s == '%prec':
            i += 1                                             # skip the precedence symbol
        elif kind == 'dir' and s == '%empty' or kind == 'ref':
            pass
        else:
            die('line %d: cannot handle %r in the rules section (no C actions allowed)' % (ln, s))
        i += 1
    return alts


# ---------------------------------------------------------------- bison automaton
def run_bison(path):
    with tempfile.TemporaryDirectory() as tmp:
        out = os.path.join(tmp, 'g.xml')
        r = subprocess.run(['bison', '--xml=' + out, '-o', os.path.join(tmp, 'g.c'), path],
                           stderr=subprocess.PIPE, universal_newlines=True)
        sys.stderr.write(r.stderr)
        if r.returncode:
            die('bison failed')
        root = ET.parse(out).getroot()
    lost = sum(r.get('enabled') == 'false' for r in root.iter('reduction'))
    print('conflicts resolved by bison defaults: %d reductions disabled' % lost)
    return root


def read_automaton(root):
    g = root.find('grammar')
    code = {t.get('name'): int(t.get('token-number')) for t in g.iter('terminal')}
    ntnum = {n.get('name'): int(n.get('symbol-number')) for n in g.iter('nonterminal')}
    first = ntnum['$accept']
    nt = {name: num - first for name, num in ntnum.items()}       # $accept = 0, others >= 1
    rules = {}
    for r in g.iter('rule'):
        rules[int(r.get('number'))] = (r.find('lhs').text, [s.text for s in r.find('rhs').iter('symbol')],
                                       r.get('usefulness') == 'useful')
    states = []
    for st in root.find('automaton').iter('state'):
        a = st.find('actions')
        sh = {code[t.get('symbol')]: int(t.get('state')) for t in a.iter('transition') if t.get('type') == 'shift'}
        go = {nt[t.get('symbol')]: int(t.get('state')) for t in a.iter('transition') if t.get('type') == 'goto'}
        err = {code[e.get('symbol')] for e in a.iter('error')}
        red, dflt = {}, None
        for r in a.iter('reduction'):
            if r.get('enabled') != 'true':
                continue                                           # conflict loser
            rule = -1 if r.get('rule') == 'accept' else int(r.get('rule'))
            if r.get('symbol') == '$default':
                dflt = rule
            elif code[r.get('symbol')] != ERRCODE:                 # error is never a lookahead
                red[code[r.get('symbol')]] = rule
        states.append((sh, go, err, red, dflt))
    if [int(s.get('number')) for s in root.find('automaton').iter('state')] != list(range(len(states))):
        die('bison states are not numbered 0..n-1')
    return code, nt, rules, states


def intended(st, t):
    """bison's action in a state for terminal code t: ('s', state) ('r', rule) ('acc',) ('err',)"""
    sh, go, err, red, dflt = st
    if t in sh:
        return ('acc',) if t == 0 else ('s', sh[t])
    if t in err:
        return ('err',)
    r = red.get(t, dflt)
    return ('err',) if r is None or r < 0 else ('r', r)


def match_rules(alts, rules):
    """Map file alternative k to its bison rule (bison moves useless rules to the end)."""
    useful = [n for n in sorted(rules) if n and rules[n][2]]
    useless = [n for n in sorted(rules) if not rules[n][2]]
    out = []
    for lhs, rhs, notes, ln in alts:
        for q in (useful, useless):
            if q and rules[q[0]][:2] == (lhs, rhs):
                out.append(q.pop(0)); break
        else:
            nxt = useful[0] if useful else None
            die('line %d: alternative %s: %s does not match bison rule %s %s (miscount?)'
                % (ln, lhs, ' '.join(rhs) or '%empty', nxt, rules[nxt][:2] if nxt else ''))
    if useful or useless:
        die('bison has rules the grammar file parser missed: %s' % (useful + useless))
    return out


# ---------------------------------------------------------------- packing
def build_structure(nt, states):
    """Shift rows, goto rows, default reductions and exception lists, in bison rule numbers."""
    n = len(states)
    chk = [YYFLAG] * n
    for sh, go, *_ in states:
        for t, s in sh.items():
            chk[s] = t if t else YYFLAG          # the state after $end is never entered
        for a, s in go.items():
            chk[s] = -a
    shifts, exca, ydef = [], {}, [0] * n
    for s, (sh, go, err, red, dflt) in enumerate(states):
        shifts.append({t: d for t, d in sh.items() if t != 0})
        if dflt is None and red:                  # yacc: most frequent reduction is the default
            cnt = collections.Counter(red.values())
            dflt = max(sorted(cnt), key=cnt.get)
        dflt = 0 if dflt is None or dflt < 0 else dflt
        ex = [(t, r) for t, r in sorted(red.items()) if r != dflt] + [(t, 0) for t in sorted(err) if dflt]
        if 0 in sh:
            ex = [(0, -1)] + [p for p in ex if p[0] != 0]
        if ex:
            exca[s], ydef[s] = ex + [(-2, dflt)], -2
        else:
            ydef[s] = dflt
    gotos = collections.defaultdict(dict)
    for s, st in enumerate(states):
        for a, d in st[1].items():
            gotos[a][s] = d
    return chk, shifts, gotos, ydef, exca


def pack(shifts, gotos, nnt):
    act, base_of, used_bases = [], {}, set()
    jobs = [('s', row) for row in {tuple(sorted(r.items())) for r in shifts if r}]
    for a, row in gotos.items():
        cnt = collections.Counter(row.values())
        d = max(sorted(cnt), key=cnt.get)
        jobs.append(('g', a, d, tuple(sorted((s + 1, t) for s, t in row.items() if t != d))))
    jobs.sort(key=lambda j: (-len(j[-1]), j))                  # biggest rows first, deterministic
    first_free = 0
    for j in jobs:
        cells = list(j[1]) if j[0] == 's' else [(0, j[2])] + list(j[3])
        lo = cells[0][0]
        b = first_free - lo if j[0] == 's' else first_free   # shift bases may be < 0
        while (j[0] == 's' and b in used_bases) or any(b + k < len(act) and act[b + k] is not None for k, _ in cells):
            b += 1
        need = b + cells[-1][0] + 1
        act.extend([None] * (need - len(act)))
        for k, v in cells:
            act[b + k] = v
        if j[0] == 's':
            used_bases.add(b)
        base_of[j[1] if j[0] == 's' else ('g', j[1])] = b
        while first_free < len(act) and act[first_free] is not None:
            first_free += 1
    pact = [base_of[tuple(sorted(r.items()))] if r else YYFLAG for r in shifts]
    pgo = [base_of.get(('g', a), 0) for a in range(nnt)]
    return [0 if v is None else v for v in act], pact, pgo


# ---------------------------------------------------------------- per-parser numbering
def case_labels(src):
    text = open(src, encoding='utf-8').read()
    i = text.index('switch (rule)'); j = text.index('{', i); depth = 0
    for k in range(j, len(text)):
        depth += {'{': 1, '}': -1}.get(text[k], 0)
        if depth == 0:
            break
    return {int(c) for c in re.findall(r'\bcase\s+(\d+)\s*:', text[j:k])}, text


def number_rules(key, alts, brules, rules, cases):
    """bison rule -> case number for one pass; unannotated rules get numbers no case uses."""
    taken = set(cases) | {a[2][key] for a in alts if key in a[2]}
    num, shape, fresh = {}, {}, (n for n in range(1, 10 ** 6) if n not in taken)
    for (lhs, rhs, notes, ln), br in zip(alts, brules):
        n = notes.get(key) or next(fresh)
        if n in shape and shape[n] != (lhs, len(rhs)):
            die('line %d: %s=%d shared by productions of different lhs/length %s %s'
                % (ln, key, n, shape[n], (lhs, len(rhs))))
        shape[n], num[br] = (lhs, len(rhs)), n
    return num


def lookup(T, s, t):
    """The driver's action lookup, as written in the C# parse loops."""
    a = T['pact'][s]
    if a > YYFLAG:
        i = a + t
        if 0 <= i < len(T['act']) and T['chk'][T['act'][i]] == t:
            return ('s', T['act'][i])
    d = T['def'][s]
    if d == -2:
        x, e = 0, T['exca']
        while e[x] != -1 or e[x + 1] != s:
            x += 2
        x += 2
        while e[x] >= 0 and e[x] != t:
            x += 2
        d = e[x + 1]
        if d < 0:
            return ('acc',)
    return ('r', d) if d else ('err',)


def goto(T, a, s):
    i = T['pgo'][a] + s + 1
    if i < len(T['act']) and T['chk'][T['act'][i]] == -a:
        return T['act'][i]
    return T['act'][T['pgo'][a]]


def self_check(T, num, code, states, rules, nt):
    codes = sorted(set(code.values()) | set(range(0, max(code.values()) + 1)))
    for s, st in enumerate(states):
        for t in codes:
            want, got = intended(st, t), lookup(T, s, t)
            if want[0] == 'r':
                want = ('r', num[want[1]])
            if got != want and not (want == ('err',) and got[0] == 'r'):
                die('self-check: state %d token %d: want %s, tables give %s' % (s, t, want, got))
        for a, d in st[1].items():
            if goto(T, a, s) != d:
                die('self-check: goto state %d nonterminal %d' % (s, a))
    for br, n in num.items():
        if T['r1'][n] != nt[rules[br][0]] or T['r2'][n] != len(rules[br][1]):
            die('self-check: rule %d' % n)


def csharp(cls, fields, consts, T, extra, grammar, shared):
    def arr(v):
        rows = [', '.join(map(str, v[i:i + 20])) for i in range(0, len(v), 20)]
        return 'new int[] {\n            ' + ',\n            '.join(rows) + '\n        }'
    body = ['        %s = %d;' % kv for kv in list(zip(consts, extra)) + T['codes']]
    # The automaton is the same for every pass: only the first pass holds its shift, goto and
    # check rows; the others refer to them.
    for f, k in zip(fields, 'exca act pact pgo r1 r2 chk def'.split()):
        if shared.get(k):
            body.append('        %s = %s;' % (f, shared[k]))
        else:
            if k in shared:
                shared[k] = '%s.%s' % (cls, f)
            body.append('        %s = %s;' % (f, arr(T[k])))
    return ('// <auto-generated> by tools/gentables.py from %s: do not edit, regenerate.\n'
            '// %d states, %d rules, YYLAST %d.\n\npublic partial class %s\n{\n    static %s()\n    {\n'
            '%s\n    }\n}\n' % (grammar, len(T['chk']), T['nrules'], len(T['act']), cls, cls, '\n'.join(body)))


def main():
    here = os.path.dirname(os.path.abspath(__file__))
    ap = argparse.ArgumentParser(description=__doc__.split('\n')[0])
    ap.add_argument('grammar')
    ap.add_argument('-o', '--out', default=os.path.join(here, '..', 'src'))
    ap.add_argument('--src', default=os.path.join(here, '..', 'src'))
    args = ap.parse_args()
    alts = read_alternatives(args.grammar)
    code, nt, rules, states = read_automaton(run_bison(args.grammar))
    brules = match_rules(alts, rules)
    for name, c in code.items():
        if name[0] not in '\'$' and name != 'error' and not 256 < c <= 256 + 136:
            print('warning: token %s has code %d, outside 257..392' % (name, c))
    chk, shifts, gotos, ydef, exca = build_structure(nt, states)
    act, pact, pgo = pack(shifts, gotos, len(nt))
    print('%d states, %d productions, %d terminals, %d nonterminals, YYLAST %d'
          % (len(states), len(alts), len(code), len(nt) - 1, len(act)))
    files, shared = [], {k: None for k in 'act pact pgo chk'.split()}
    for key, cls, src, fields, consts in PASSES:
        cases, text = case_labels(os.path.join(args.src, src))
        num = number_rules(key, alts, brules, rules, cases)
        top = max(num.values()) + 1
        r1, r2 = [0] * top, [0] * top
        for br, n in num.items():
            r1[n], r2[n] = nt[rules[br][0]], len(rules[br][1])
        rmap = lambda r: num[r] if r > 0 else r
        ex = []
        for s in sorted(exca):
            ex += [-1, s] + [v for t, r in exca[s] for v in (t, rmap(r))]
        codes = [(m.group(1), 256 + int(m.group(2))) for m in      # token constants: 256 + NN
                 re.finditer(r'public static int ((?:Symbol|Parse)Code(\d+))\s*;', text)]
        T = dict(exca=ex, act=act, pact=pact, pgo=pgo, r1=r1, r2=r2, chk=chk, nrules=len(num), codes=codes)
        T['def'] = [rmap(d) if d != -2 else d for d in ydef]
        self_check(T, num, code, states, rules, nt)
        reached = {num[br] for br in num if rules[br][2]}
        missing = sorted(cases - reached)
        stray = sorted({a[2][key] for a in alts if key in a[2]} - cases)
        out = os.path.join(args.out, cls + '.Tables.cs')
        files.append((out, csharp(cls, fields.split(), consts.split(), T, [ERRCODE, len(act), MAXDEPTH, YYFLAG],
                                  os.path.relpath(args.grammar, os.path.join(here, '..')), shared)))
        print('%s (%s=): %d annotated, rule numbers up to %d, exca %d ints, %s %d bytes'
              % (cls, key, sum(key in a[2] for a in alts), top - 1, len(ex), out, len(files[-1][1])))
        print('  unreached case labels (%d): %s' % (len(missing), missing))
        if stray:
            print('  warning: annotations with no case label in %s: %s' % (src, stray))
        if not re.search(r'\bpartial\s+class\s+%s\b' % cls, text):
            print('  note: %s is not declared partial in %s yet' % (cls, src))
    for out, body in files:                                    # written only when all passed
        open(out, 'w', encoding='utf-8').write(body)


if __name__ == '__main__':
    main()
