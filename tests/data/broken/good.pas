unit Good;

interface

uses
  Grids;

var
  Grid: TStringGrid;

procedure Hello;

implementation

procedure Hello;
begin
  Grid := nil;
end;

end.
