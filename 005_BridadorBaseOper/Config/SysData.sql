-- 系统库（SysSet.ini 的 数据库=SysData.db，由此建成）：国家下发省级控制面积表 KZMJ_GJXFSJXZQ，由其窗口录入，初为空
CREATE TABLE KZMJ_GJXFSJXZQ ([年度] TEXT, [省级行政区代码] TEXT, [省级行政区总面积] REAL, [省级行政区陆地总面积] REAL, [省级行政区海岛总面积] REAL);
-- 数据中心的图层入库表（CDBLayer 读）：一行一个入库图层；数据源名对应数据中心库 DC_PHYDS 中的服务器与服务（地理数据库），初为空
CREATE TABLE BRIDADOR_STORAGEDLYR1 ([专题] TEXT, [行政区划代码] TEXT, [年度] TEXT, [比例尺] TEXT, [图层简称标注] TEXT, [数据源名] TEXT, [GDB类型] TEXT, [图层全名] TEXT);
