unit U12;

interface

type
  IDisp = dispinterface
    ['{00000000-0000-0000-0000-000000000001}']
    procedure Go; dispid 1;
    property Size: Integer dispid 2;
  end;

  TUtil = class sealed
  strict private
    class var FCount: Integer;
  strict protected
    procedure Hidden; virtual; abstract;
  private
    FData: array of string;
  public
    class procedure Hello; static;
    class function Count: Integer;
    procedure Msg(var M: TMessage); message 1024;
    function Get(const Idx: Integer = 0): string; inline;
  published
    property Data: Integer read FCount;
  end;

  TProc = procedure of object;
  TFunc = function(const S: string): Boolean;

implementation

class procedure TUtil.Hello;
begin
  Inc(FCount);
  writeln('hello ', FCount);
end;

class function TUtil.Count: Integer;
begin
  Result := FCount;
end;

procedure TUtil.Msg(var M: TMessage);
begin
end;

function TUtil.Get(const Idx: Integer): string;
begin
  if Idx < Length(FData) then
    Result := FData[Idx]
  else
    Result := '';
end;

end.
