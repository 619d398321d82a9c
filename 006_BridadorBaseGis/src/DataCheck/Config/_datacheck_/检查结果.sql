-- 检查工程错误库 检查结果.mdb 的模板（由 sqlite3 建成）：检查类写入的“数据检查结果”表
CREATE TABLE 数据检查结果 (checkfun TEXT, checkcode TEXT, tname TEXT, oid INTEGER, bsm TEXT, tdemo TEXT, errlevel TEXT, tinn TEXT);
