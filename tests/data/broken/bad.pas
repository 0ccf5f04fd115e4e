unit Bad;

interface

implementation

procedure Oops;
begin
  if then;
end;

end.
