program Misc;

{$APPTYPE CONSOLE}

uses
  SysUtils,
  Helpers in 'helpers.pas';

{$DEFINE DEBUG}

type
  PNode = ^TNode;
  TNode = record
    Value: Integer;
    Next: PNode;
  end;
  TCharSet = set of Char;
  TCallback = procedure(x: Integer);
  TCounter = object
    Count: Integer;
    procedure Bump;
  end;

resourcestring
  SHello = 'Hello';

threadvar
  Depth: Integer;

var
  n: Integer;
  node: TNode;
  pn: PNode;
  cs: TCharSet;
  cb: TCallback;
  ctr: TCounter;
  x: Double;
  s: string;
  arr: array[1..5] of Integer;
  m: array[1..2, 1..2] of Double;
  ptr: Pointer;

procedure Later(a: Integer); forward;

function Beep(Freq, Dur: Cardinal): LongBool; stdcall; external 'kernel32.dll';

function GetTick: Cardinal; stdcall; external 'kernel32.dll' name 'GetTickCount';

procedure TCounter.Bump;
begin
  Inc(Count);
end;

procedure PrintIt(x: Integer);
begin
  writeln('cb ', x);
end;

procedure First;
begin
  Later(5);
end;

procedure Later(a: Integer);
begin
  writeln('later ', a);
end;

function Check(v: Integer): Integer;
begin
  if v < 0 then
  begin
    Result := -1;
    Exit;
  end;
  Result := v;
end;

procedure Fail;
begin
  raise EConvertError.Create('bad');
end;

procedure AsmProc;
asm
  mov eax, 1
end;

begin
{$IFDEF DEBUG}
  writeln('debug');
{$ELSE}
  writeln('release');
{$ENDIF}
{$I extra.inc}
  n := 5;
  node.Value := 10;
  node.Next := nil;
  pn := @node;
  writeln(pn^.Value);
  pn^.Value := 11;
  writeln(node.Value);
  cs := ['a'..'z', '0'..'9', '_'];
  if 'q' in cs then
    writeln('letter');
  cb := PrintIt;
  cb(3);
  ctr.Count := 0;
  ctr.Bump;
  writeln(ctr.Count);
  First;
  writeln(Check(-3), Check(4));
  x := Integer(65) * 1.5;
  writeln(Chr(65), Ord('A'));
  s := SHello + ', ' + Upper('world');
  writeln(s);
  arr[1] := 1;
  arr[2] := arr[1] + 1;
  writeln(arr[2]);
  m[1, 2] := 2.5;
  writeln(m[1, 2]);
  writeln(Triple(3));
  Depth := 1;
  try
    Fail;
  except
    on E: EConvertError do
      writeln('convert: ', E.Message);
    on E: Exception do
      writeln('other');
  else
    writeln('else');
  end;
  try
    Fail;
  except
    on EConvertError do
      writeln('no var');
  end;
  try
    try
      n := n div 0;
    finally
      writeln('fin');
    end;
  except
    raise;
  end;
end.
