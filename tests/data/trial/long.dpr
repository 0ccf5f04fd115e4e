program Long;

{$APPTYPE CONSOLE}

uses
  Big in 'big.pas';

begin
  writeln(Twice(2));
end.
