-- 数据中心库的表(库文件 DataCenter.sqlite 不存在时按此建；每次打开库时执行，故建表与登记都不重复)
CREATE TABLE IF NOT EXISTS DC_PHYDS ([数据源名] TEXT, [服务器] TEXT, [服务] TEXT, [用户] TEXT, [密码] TEXT);
CREATE TABLE IF NOT EXISTS DC_OTHERDS ([类型] TEXT, [连接串] TEXT);
CREATE TABLE IF NOT EXISTS DC_SCALE ([代码] TEXT, [代码名称] TEXT, [分母] INTEGER);
CREATE TABLE IF NOT EXISTS BRIDADOR_DATADICTIONARY ([代码类型] TEXT, [代码] TEXT, [代码名称] TEXT, [历史代码] TEXT, [历史代码名称] TEXT);
CREATE TABLE IF NOT EXISTS DC_MAPSHEET ([图幅编号] TEXT, [旧图幅编号] TEXT, [比例尺] TEXT, [左下角经度] REAL, [左下角纬度] REAL, [经向跨度] REAL, [纬向跨度] REAL);
CREATE TABLE IF NOT EXISTS DC_TKXS ([行政区代码] TEXT, [坡度级别] TEXT, [耕地类型] TEXT, [田坎系数] REAL);
-- 调查成果目录为空时（新的数据中心）登记样例工作空间按年度的成果：2022年的行政区与国家下发陆地接合图表，2023年调整后的行政区、陆地接合图表及其变更图幅
INSERT INTO DC_PRJLAYER ([行政区划代码], [行政区划代码标注], [专题], [专题标注], [年度], [年度标注], [比例尺], [比例尺标注], [图层简称], [图层简称标注], [图层类型], [URL])
SELECT '330102', '上城区', 'TDDC', '国土调查', y, y, 'I', '1:2000', c, n, 0, 'gdbp://MapGisLocal/样例/sfcls/' || cls FROM (
SELECT '2022' AS y, 'XZQ' AS c, '行政区' AS n, '行政区' AS cls
UNION ALL SELECT '2022', 'LDJHTB', '国家下发陆地接合图表', '陆地接合图表2022'
UNION ALL SELECT '2023', 'XZQ', '行政区', '调整后行政区'
UNION ALL SELECT '2023', 'LDJHTB', '国家下发陆地接合图表', '陆地接合图表2023'
UNION ALL SELECT '2023', 'LDJHTBBG', '国家下发陆地接合图表_变更图幅', '陆地接合图表变更图幅2023')
WHERE NOT EXISTS (SELECT 1 FROM DC_PRJLAYER);
-- 行政区划索引为空时（新的数据中心）登记样例工作空间的区划：上城区、其两个街道及各街道的社区（年度2023）
INSERT INTO XZQ_INDEX ([行政区代码], [行政区名称], [年度])
SELECT c, n, '2023' FROM (
SELECT '330102' AS c, '上城区' AS n
UNION ALL SELECT '330102001', '清波街道'
UNION ALL SELECT '330102002', '湖滨街道'
UNION ALL SELECT '330102001001', '柳翠井社区'
UNION ALL SELECT '330102001002', '劳动路社区'
UNION ALL SELECT '330102002001', '东坡路社区')
WHERE NOT EXISTS (SELECT 1 FROM XZQ_INDEX);
