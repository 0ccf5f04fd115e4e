unit PkgUnit;

interface

procedure Foo;

implementation

procedure Foo;
begin
end;

end.
