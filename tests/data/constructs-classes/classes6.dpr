program Classes6;

{$APPTYPE CONSOLE}

uses
  SysUtils;

type
  TBase = class;
  TBaseClass = class of TBase;

  IShape = interface(IInterface)
    function Area: Double;
    property Name: string read GetName;
  end;

  TBase = class abstract(TInterfacedObject)
  strict protected
    FValue: Integer;
  protected
    function GetValue: Integer; virtual;
  public
    [Obsolete('old')]
    procedure Show; dynamic;
    class procedure Hello; static;
    class property Counter: Integer read FCounter write FCounter;
    property Value: Integer read GetValue write FValue stored False;
  end;

  TChild = class(TBase)
  private
    FTag: string;
  public
    constructor Create(AValue: Integer); overload;
    constructor Create; overload;
    function GetValue: Integer; override;
    procedure Show; override;
    procedure Calc(const A: array of Integer; var Total: Integer);
    function IShape.Area = GetArea;
    property Tag: string read FTag write FTag;
  end;

  TEvent = procedure(Sender: TObject; Value: Integer) of object;

function TBase.GetValue: Integer;
begin
  Result := FValue;
end;

procedure TBase.Show;
begin
  writeln('base ', GetValue);
end;

class procedure TBase.Hello;
begin
  writeln('hello');
end;

constructor TChild.Create(AValue: Integer);
begin
  inherited Create;
  FValue := AValue;
  FTag := 'child';
end;

constructor TChild.Create;
begin
  Create(0);
end;

function TChild.GetValue: Integer;
begin
  Result := inherited GetValue * 2;
end;

procedure TChild.Show;
begin
  inherited Show;
  writeln('child ', Value, ' ', Tag);
end;

procedure TChild.Calc(const A: array of Integer; var Total: Integer);
var
  i: Integer;
begin
  Total := 0;
  for i := 0 to High(A) do
    Total := Total + A[i];
end;

var
  c: TChild;
  t: Integer;
begin
  c := TChild.Create(5);
  c.Show;
  TBase.Hello;
  c.Calc([1, 2, 3], t);
  writeln(t);
  with c do
  begin
    Tag := 'x';
    writeln(Tag, Value);
  end;
  c.Free;
end.
