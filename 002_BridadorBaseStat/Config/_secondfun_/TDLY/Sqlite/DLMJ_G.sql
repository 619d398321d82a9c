create table DLMJ_G as select 座落单位代码, substr(地类编码,1,2) as 一级地类, round(sum(图斑地类面积)/10000.0, ROUNDPOINT) as 面积
from DLTB group by 座落单位代码, substr(地类编码,1,2)
