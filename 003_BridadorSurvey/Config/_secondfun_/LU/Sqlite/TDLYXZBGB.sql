-- 土地利用现状变更表：变更流量按变更前、变更后地类编码汇总变更面积（@unit 由出表窗口换成面积单位的换算）
DROP TABLE IF EXISTS TDLYXZBGB;
CREATE TABLE TDLYXZBGB AS
SELECT 地类编码 AS 变更前地类编码, 地类编码0 AS 变更后地类编码, ROUND(SUM(变更面积)@unit, 2) AS 变更面积
FROM 变更流量 GROUP BY 地类编码, 地类编码0 ORDER BY 地类编码, 地类编码0;
