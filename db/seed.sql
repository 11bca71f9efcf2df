-- Example settings for one firm: user 1, registration serial AB12, branch 7 (prefix AB12/07).
-- MID, merchant key, TID and ChannelID are stored encrypted (see the README); the plain values
-- are TESTMID00000000000001, TestMerchantKey1, 70000001 and EDC. PaytmURL points the
-- library at the gateway stand-in on this machine (stubs/gateway, port 18090).
DELETE FROM SysDefault WHERE FKUserID = 1;
INSERT INTO SysDefault (FKUserID, SysDefKey, SysDefValue) VALUES
    (1, 'AB12/07MIDKey', 'l0VjYpSOV/KT4HSuhZoShEJoxl9whE4qcEcjdxpyJkI='),
    (1, 'AB12/07MKey', 'Zt6XpC6hrItIwbsviC4LZcUfR+oV/hiLJfL7z2C4cSY='),
    (1, 'AB12/07TIDKey', 'QwpGTsKZGHSkvvgbEsfE4A=='),
    (1, 'ChannelID', '/EOpDjNAZuEZyj3NfxwtVQ=='),
    (1, 'AB12/07MPort', 'COM3'),
    (1, 'PaytmURL', 'http://127.0.0.1:18090/');
