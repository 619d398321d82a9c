create table TDLYXZ as select 座落单位代码, sum(面积) as 土地总面积,
sum(case when 一级地类='01' then 面积 else 0 end) as BM01, sum(case when 一级地类='02' then 面积 else 0 end) as BM02
from DLMJ group by 座落单位代码
