library MyLib;

uses
  SysUtils;

function AddInts(a, b: Integer): Integer; stdcall;
begin
  Result := a + b;
end;

procedure Hello; stdcall;
begin
  writeln('hello');
end;

exports
  AddInts,
  Hello name 'SayHello';

begin
end.
