unit Geometry;

interface

type
  TRect = class
  private
    FWidth, FHeight: Integer;
  public
    constructor Create(AWidth, AHeight: Integer);
    function Area: Integer;
    [Obsolete('use Area')]
    function Perimeter: Integer; virtual; abstract;
    property Width: Integer read FWidth write FWidth;
  end;

implementation

constructor TRect.Create(AWidth, AHeight: Integer);
begin
  FWidth := AWidth;
  FHeight := AHeight;
end;

function TRect.Area: Integer;
begin
  Result := FWidth * FHeight;
end;

end.
