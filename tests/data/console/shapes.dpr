program Shapes;

{$APPTYPE CONSOLE}

uses
  SysUtils,
  Geometry in 'geometry.pas';

type
  TColor = (clRed, clGreen, clBlue);
  TColors = set of TColor;
  TPoint = record
    X, Y: Integer;
  end;
  TBox = record
    Corner: TPoint;
    Size: Integer;
  end;

const
  Limit = 5;

var
  i, n: Integer;
  c: TColor;
  colors: TColors;
  p: TPoint;
  b: TBox;
  r: TRect;
  s: string;

function Square(v: Integer): Integer;
begin
  Result := v * v;
end;

procedure Bump(var count: Integer; step: Integer);
begin
  count := count + step;
end;

function Frexp(x: Double; var exponent: Integer): Double; external 'libc.so.6' name 'frexp';

begin
  n := 0;
  for i := 1 to Limit do
    n := n + Square(i);
  writeln('Sum of squares: ', n);
  i := 8;
  while i > 2 do
    i := i - 1;
  repeat
    Bump(i, 3);
  until i > 10;
  writeln(i);
  c := clGreen;
  case c of
    clRed: writeln('red');
    clGreen: writeln('green');
  else
    writeln('blue');
  end;
  colors := [clRed, clBlue];
  if clBlue in colors then
    writeln('has blue')
  else
    writeln('no blue');
  p.X := 3;
  p.Y := 4;
  r := TRect.Create(p.X, p.Y);
  try
    writeln('Area: ', r.Area);
  finally
    writeln('done');
  end;
  try
    n := StrToInt('abc');
  except
    on E: Exception do
      writeln('not a number');
  end;
  s := UpperCase('hello');
  writeln(s, ' ', Length(s));
  writeln(FloatToStr(Sqrt(16.0)));
  with b do
  begin
    Size := 2;
    with Corner do
      X := Size;
  end;
  with b.Corner do
    Y := 5;
  writeln(b.Corner.X, ' ', b.Corner.Y);
  writeln(FloatToStr(Frexp(8.0, n)), ' ', n);
end.
