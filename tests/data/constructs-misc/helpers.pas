unit Helpers;

interface

function Triple(x: Integer): Integer;
function Upper(const s: string): string;

implementation

uses SysUtils;

function Triple(x: Integer): Integer;
begin
  Result := x * 3;
end;

function Upper(const s: string): string;
begin
  Result := UpperCase(s);
end;

end.
