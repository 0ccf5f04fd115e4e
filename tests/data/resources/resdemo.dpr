program ResDemo;

{$APPTYPE CONSOLE}
{$R *.res}

begin
  writeln('resources');
end.
