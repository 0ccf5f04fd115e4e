program Shapes2;

{$APPTYPE CONSOLE}

uses
  SysUtils,
  Animals in 'animals.pas';

var
  a: TAnimal;
  d: TDog;
  p: TPoint;
  r: TVariantRec;
  n: Integer;
begin
  d := TDog.Create('Rex');
  try
    d.Speak;
    writeln(d.Name);
    d.Age := 3;
    writeln(d.Age);
    d.Items[1] := 5;
    writeln(d.Items[1]);
    a := d;
    if a is TDog then
      writeln('is dog');
    (a as TDog).Speak;
    writeln(TAnimal.Count);
    writeln(TDog.Describe(2));
  finally
    d.Free;
  end;
  p.X := 1;
  p.Y := 2;
  writeln(p.X + p.Y);
  with p do
  begin
    X := 10;
    Y := 20;
  end;
  writeln(p.X, ' ', p.Y);
  r.Kind := 0;
  r.I := 7;
  writeln(r.I);
  n := Twice(21);
  writeln(n);
end.
