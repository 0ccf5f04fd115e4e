program Funcs;

uses
  Windows, SysUtils, Math, StrUtils, DateUtils, Dialogs, Classes, Variants, Forms, Types;

var
  d: TDateTime;
  x: Double;
  s: string;
  v: Variant;
  n: Integer;
  b: Boolean;
  r: TRect;

begin
  n := Pos('l', 'hello');
  s := UpCase('a');
  n := Trunc(2.7);
  s := UpperCase(Trim(' a '));
  n := StrToInt('12');
  b := FileExists('a.txt');
  x := Power(2, 10);
  x := LnXP1(1.0);
  n := Ceil(2.3);
  s := RightStr('hello', 2);
  d := IncDay(d, 3);
  b := IsInLeapYear(d);
  ShowMessage('hi');
  s := VarToStr(v);
  MessageBox(0, 'text', 'caption', 0);
  Application.ProcessMessages;
  r := Bounds(1, 2, 3, 4);
  n := MessageDlg('Save?', mtConfirmation, [mbYes, mbNo], 0, mbYes);
  n := MessageDlgPos('Here?', mtConfirmation, [mbYes, mbNo], 0, 10, 20, mbYes);
  n := MessageDlg('title', 'message', 0, 1, 2, 4, 0, 5, 0);
  SetBkColor(n, 255);
  n := CenterPoint(r).X;
  r := Rect(1, 2, 3, 4);
  r := Types.Rect(5, 6, 7, 8);
  d := TimeOf(d);
  n := MinuteOfTheDay(d);
  n := SecondOfTheDay(d);
  n := DayOfTheWeek(d);
  d := IncYear(d, 2);
  d := Tomorrow;
  d := Yesterday;
  d := EncodeTime(1, 2, 3, 4);
  x := MinDouble;
  x := MinSingle;
  b := IsPathDelimiter(s, 2);
  b := FileIsReadOnly('a.txt');
  b := CreateDir('sub');
end.
