program P;
uses U12 in 'u12.pas';
begin
  TUtil.Hello;
end.
