-- 数据中心库的表(库文件 DataCenter.sqlite 不存在时按此建)
CREATE TABLE IF NOT EXISTS DC_PHYDS ([数据源名] TEXT, [服务器] TEXT, [服务] TEXT, [用户] TEXT, [密码] TEXT);
CREATE TABLE IF NOT EXISTS DC_OTHERDS ([类型] TEXT, [连接串] TEXT);
CREATE TABLE IF NOT EXISTS DC_SCALE ([代码] TEXT, [代码名称] TEXT, [分母] INTEGER);
CREATE TABLE IF NOT EXISTS BRIDADOR_DATADICTIONARY ([代码类型] TEXT, [代码] TEXT, [代码名称] TEXT, [历史代码] TEXT, [历史代码名称] TEXT);
CREATE TABLE IF NOT EXISTS DC_MAPSHEET ([图幅编号] TEXT, [旧图幅编号] TEXT, [比例尺] TEXT, [左下角经度] REAL, [左下角纬度] REAL, [经向跨度] REAL, [纬向跨度] REAL);
CREATE TABLE IF NOT EXISTS DC_TKXS ([行政区代码] TEXT, [坡度级别] TEXT, [耕地类型] TEXT, [田坎系数] REAL);
