program Broken;

uses
  Good in 'good.pas',
  Bad in 'bad.pas';

begin
  Hello;
end.
