insert into ZRBHQXZ(座落单位代码, 地类编码, 图斑地类面积)
select 座落单位代码, 地类编码, round(sum(图斑地类面积), 2) from 自然保护区内土地利用现状 group by 座落单位代码, 地类编码
