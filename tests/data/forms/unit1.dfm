object Form1: TForm1
  Left = 192
  Top = 107
  Width = 400
  Height = 300
  Caption = 'Sample Form'
  Icon.Data = {
    0000010001001010000001002000680400001600000028000000100000002000
    00000100}
  Color = clBtnFace
  Font.Charset = DEFAULT_CHARSET
  Font.Color = clWindowText
  Font.Height = -11
  Font.Name = 'MS Sans Serif'
  Font.Style = []
  Menu = MainMenu1
  OldCreateOrder = False
  OnCreate = FormCreate
  PixelsPerInch = 96
  TextHeight = 13
  object Label1: TLabel
    Left = 8
    Top = 8
    Width = 32
    Height = 13
    Caption = 'Name:'
  end
  object Button1: TButton
    Left = 8
    Top = 32
    Width = 75
    Height = 25
    Caption = 'OK'
    TabOrder = 0
    OnClick = Button1Click
  end
  object Edit1: TEdit
    Left = 96
    Top = 32
    Width = 121
    Height = 21
    TabOrder = 1
    Text = 'Edit1'
  end
  object Memo1: TMemo
    Left = 8
    Top = 64
    Width = 185
    Height = 89
    Lines.Strings = (
      'first line'
      'second line')
    TabOrder = 2
  end
  object ListBox1: TListBox
    Left = 200
    Top = 64
    Width = 121
    Height = 97
    ItemHeight = 13
    Items.Strings = (
      'alpha'
      'beta')
    TabOrder = 3
  end
  object CheckBox1: TCheckBox
    Left = 8
    Top = 160
    Width = 97
    Height = 17
    Caption = 'Check me'
    Checked = True
    State = cbChecked
    TabOrder = 4
  end
  object Panel1: TPanel
    Left = 8
    Top = 184
    Width = 185
    Height = 41
    Caption = 'Panel1'
    TabOrder = 5
    object Button2: TButton
      Left = 8
      Top = 8
      Width = 75
      Height = 25
      Caption = 'Inner'
      TabOrder = 0
      OnClick = Button1Click
    end
  end
  object MainMenu1: TMainMenu
    Left = 240
    Top = 8
    object File1: TMenuItem
      Caption = '&File'
      object Exit1: TMenuItem
        Caption = 'E&xit'
        OnClick = Exit1Click
      end
    end
  end
end
