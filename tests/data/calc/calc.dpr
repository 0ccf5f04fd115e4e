program Calc;

{$APPTYPE CONSOLE}

uses
  SysUtils, StrUtils;

const
  Limit = 6;
  Big = 3000000000;
  Kilo = 1E3;

var
  i, j, n, total: Integer;
  s: string;
  f: TextFile;

function Fib(k: Integer): Integer;
begin
  if k < 2 then
  begin
    Result := k;
    Exit;
  end;
  Result := Fib(k - 1) + Fib(k - 2);
end;

procedure Swap(var a, b: Integer);
var
  t: Integer;
begin
  t := a;
  a := b;
  b := t;
end;

function Classify(v: Integer): string;
begin
  case v of
    0: Result := 'zero';
    1, 2, 3: Result := 'small';
    4, 5, 6, 7, 8, 9: Result := 'medium';
  else
    Result := 'large';
  end;
end;

begin
  n := 2 + 3 shl 2;
  writeln('n=', n);
  n := (2 + 3) shl 2 - 17 div 5 mod 3;
  writeln('n=', n);
  n := 12 and 10 or 1 xor 3;
  writeln('n=', n);
  i := 3;
  j := 9;
  Swap(i, j);
  writeln(i, ' ', j);
  total := 0;
  for i := 1 to Limit do
  begin
    if i = 2 then
      Continue;
    if i = 5 then
      Break;
    total := total + Fib(i) * 2;
  end;
  writeln('total=', total);
  i := 10;
  repeat
    i := i - 3;
  until i < 0;
  writeln('i=', i);
  i := 1;
  while i < 100 do
    i := i * 2 + 1;
  writeln('i=', i);
  for i := 3 downto 0 do
    write(Classify(i * 3), ' ');
  writeln;
  s := 'abc' + 'def';
  writeln(s, ' ', Length(s));
  try
    try
      raise Exception.Create('boom');
    finally
      writeln('cleanup');
    end;
  except
    on E: Exception do
      writeln('caught ', E.Message);
  end;
  writeln(Pos('c', 'abc'), ' ', Pos('z', 'abc'), ' ', AnsiPos('c', 'abc'), ' ', PosEx('c', 'abcabc', 4), ' ', PosEx('b', 'abc'));
  s := 'abcdef';
  Delete(s, 5, 9);
  writeln(s, ' ', Copy('abcdef', 4, 10), ' ', MidStr('abcdef', 2, 3), ' ', DupeString('ab', 3), ' ', ByteToCharIndex('abc', 2));
  writeln(Trunc(2.7), ' ', FloatToStr(Int(-2.7)), ' ', IntToHex(255, 4), ' ', ExcludeTrailingBackslash('abc'));
  AssignFile(f, 'lines.txt');
  Rewrite(f);
  Writeln(f, 'one');
  Writeln(f, 2);
  Writeln(f);
  CloseFile(f);
  Reset(f);
  while not Eof(f) do
  begin
    Readln(f, s);
    writeln(s);
  end;
  Reset(f);
  Read(f, s, n);
  writeln(s, ' ', n + 1);
  CloseFile(f);
  try
    try
      raise Exception.Create('again');
    except
      writeln('log');
      raise;
    end;
  except
    on E: Exception do
      writeln('caught ', E.Message);
  end;
  writeln(Big div 1000, ' ', Trunc(Kilo) div 4);
  writeln('a'#9'b'#34#92, Ord(#9));
{$I Banner.inc}
{$I Banner.inc}
end.
