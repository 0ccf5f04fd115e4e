unit Animals;

interface

uses
  SysUtils, Classes;

type
  TPoint = record
    X, Y: Integer;
  end;

  TVariantRec = record
    Kind: Integer;
    case Integer of
      0: (I: Integer);
      1: (D: Double);
  end;

  IGreeter = interface
    ['{12345678-1234-1234-1234-123456789012}']
    procedure Greet;
    function GetName: string;
  end;

  TNotify = procedure(Sender: TObject) of object;
  TIntFunc = function(x: Integer): Integer;

  TAnimal = class(TObject)
  private
    FName: string;
    FAge: Integer;
    FItems: array[0..9] of Integer;
    function GetItem(Index: Integer): Integer;
    procedure SetItem(Index: Integer; Value: Integer);
  strict private
    FSecret: Integer;
  protected
    procedure SetAge(Value: Integer); virtual;
  public
    class var Count: Integer;
    constructor Create(const AName: string);
    destructor Destroy; override;
    procedure Speak; virtual; abstract;
    class function Describe(n: Integer): string;
    property Name: string read FName;
    property Age: Integer read FAge write SetAge default 0;
    property Items[Index: Integer]: Integer read GetItem write SetItem; default;
  end;

  TDog = class sealed(TAnimal)
  public
    procedure Speak; override;
  end;

function Twice(x: Integer): Integer;

implementation

function Twice(x: Integer): Integer;
begin
  Result := x * 2;
end;

constructor TAnimal.Create(const AName: string);
begin
  inherited Create;
  FName := AName;
  Inc(Count);
end;

destructor TAnimal.Destroy;
begin
  inherited;
end;

function TAnimal.GetItem(Index: Integer): Integer;
begin
  Result := FItems[Index];
end;

procedure TAnimal.SetItem(Index: Integer; Value: Integer);
begin
  FItems[Index] := Value;
end;

procedure TAnimal.SetAge(Value: Integer);
begin
  if Value >= 0 then
    FAge := Value;
end;

class function TAnimal.Describe(n: Integer): string;
begin
  Result := 'Animal ' + IntToStr(n);
end;

procedure TDog.Speak;
begin
  writeln(Name, ' says woof');
end;

initialization
  TAnimal.Count := 0;
finalization
  writeln('bye');
end.
