program Stmts;

{$APPTYPE CONSOLE}

uses
  SysUtils;

label
  L1, 99;

const
  Max = 10;
  Names: array[0..2] of string = ('a', 'b', 'c');
  Mask = $FF;

type
  TDay = (dMon, dTue, dWed);
  TDays = set of TDay;
  TSmall = 1..100;
  PInt = ^Integer;
  TArr = array of Integer;
  TGrid = array[0..2, 0..3] of Integer;

var
  i, j, k: Integer;
  b, c: Boolean;
  s: string;
  d: Double;
  a: TArr;
  g: TGrid;
  days: TDays;
  ch: Char;

function Add(x, y: Integer): Integer;
begin
  Result := x + y;
end;

function Fact(n: Integer): Integer;
  function Inner(m: Integer): Integer;
  begin
    if m <= 1 then
      Inner := 1
    else
      Inner := m * Inner(m - 1);
  end;
begin
  Result := Inner(n);
end;

procedure Swap(var x, y: Integer);
var
  t: Integer;
begin
  t := x;
  x := y;
  y := t;
end;

procedure Show(const msg: string; n: Integer = 3);
begin
  writeln(msg, ' ', n);
end;

procedure GetVal(out v: Integer);
begin
  v := 42;
end;

begin
  i := 1;
  j := 2;
  k := i + j * 3;
  writeln(k);
  k := (i + j) * 3;
  writeln(k);
  k := -i + 4;
  writeln(k);
  k := 17 div 5 + 17 mod 5;
  writeln(k);
  k := 1 shl 4 or 1;
  writeln(k);
  k := (Mask and $0F) xor 3;
  writeln(k);
  k := 256 shr 2;
  writeln(k);
  d := 7 / 2;
  writeln(d:0:2);
  b := (i < j) and (j > 0);
  c := not b or (i = 1);
  writeln(b, ' ', c);
  b := not (i <> 1);
  writeln(b);
  if (i >= 1) and (j <= 2) then
    writeln('both')
  else if i = 0 then
    writeln('zero')
  else
  begin
    writeln('other');
    writeln('more');
  end;
  Swap(i, j);
  writeln(i, ' ', j);
  Show('hi');
  Show('ho', 5);
  GetVal(k);
  writeln(k);
  writeln(Add(Add(1, 2), Add(3, 4)));
  writeln(Fact(5));
  s := 'abc' + 'def' + IntToStr(i);
  writeln(s);
  for i := 3 downto 1 do
    write(i);
  writeln;
  for i := 0 to 2 do
  begin
    for j := 0 to 3 do
      g[i, j] := i * j;
  end;
  writeln(g[2, 3]);
  SetLength(a, 5);
  for i := Low(a) to High(a) do
    a[i] := i * i;
  writeln(a[4]);
  i := 0;
  while i < 5 do
  begin
    Inc(i);
    if i = 2 then
      Continue;
    if i = 4 then
      Break;
    write(i);
  end;
  writeln;
  repeat
    Dec(i);
  until i <= 0;
  case j of
    0: writeln('zero');
    1, 2: writeln('one or two');
    3..5: begin
      writeln('three to five');
    end;
  else
    writeln('big');
  end;
  days := [dMon, dWed];
  if dTue in days then
    writeln('tue')
  else
    writeln('no tue');
  days := days + [dTue];
  ch := 'x';
  case ch of
    'a'..'m': writeln('first');
    'n'..'z': writeln('second');
  end;
  try
    try
      raise Exception.Create('boom');
    except
      on E: Exception do
        writeln('caught ', E.Message);
    end;
  finally
    writeln('finally');
  end;
  try
    k := StrToInt('x');
  except
    writeln('bad');
  end;
  goto L1;
  writeln('skipped');
L1:
  writeln(Names[1]);
  writeln(Length(s), ' ', Copy(s, 2, 3), ' ', Pos('c', s));
  if i > 100 then
    Exit;
  writeln('end');
end.
