-- 系统库（SysSet.ini 的 数据库=SysData.db，由此建成）：国家下发省级控制面积表 KZMJ_GJXFSJXZQ，由其窗口录入，初为空
CREATE TABLE KZMJ_GJXFSJXZQ ([年度] TEXT, [省级行政区代码] TEXT, [省级行政区总面积] REAL, [省级行政区陆地总面积] REAL, [省级行政区海岛总面积] REAL);
