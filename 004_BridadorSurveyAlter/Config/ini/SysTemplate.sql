-- 离线导出的模板库（SysTemplate.mdb 由此建成）：导出把它复制为项目的 data.mdb，再自己建它写的表
-- （OFFLIN_CURDATASOURCE、OFFLIN_LYRNAME 在没有时建；字典表 BRIDADOR_DATADICTIONARY、BRIDADOR_REGIONCODE、BRIDADOR_REGIONINDEX 由 DbConv 按业务库建），
-- 所以模板不含表：这里只写库头，好让 sqlite3 建出文件
PRAGMA user_version = 1;
