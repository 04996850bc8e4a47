CREATE TABLE IF NOT EXISTS "torbetra.common.database.用戶組UserGroup_UserGroup" (ID INTEGER PRIMARY KEY AUTOINCREMENT, Parent INT, Name VARCHAR, Comment VARCHAR, Enable BIT)
