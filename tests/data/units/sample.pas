unit Sample;

interface

type
  TShade = (shLight, shDark);
  TPair = record
    Left, Right: Integer;
  end;
  TCounter = class
  private
    FCount: Integer;
    FName: string;
  public
    procedure Add(var Total: Integer; const Step: Integer; out Done: Boolean);
    property Count: Integer read FCount;
  end;

const
  MaxCount = 10;
  Step: Integer = 2;

var
  Counter: TCounter;
  Ratio: Double;

function Twice(Value: Integer): Integer;

implementation

procedure TMissing.Go;
const
  Small = 1;
  Big: Integer = 2;
begin
end;

procedure TCounter.Add(var Total: Integer; const Step: Integer; out Done: Boolean);
begin
  Total := Total + Step;
  Done := Total > MaxCount;
end;

procedure TCounter.Reset; forward;

function Twice(Value: Integer): Integer;
begin
  Result := Value * 2;
end;

end.
